/*
 * Extends classic anticipation data with a list of locked reels, which lowers the bonus count
 * needed to switch off reel acceleration.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.MachineScreen.Reels;
using SOLMETOR.Areas.MachineScreen.Config;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026
{
    class CrazyCloverAnticipationData : ClassicAnticipationData
    {
        List<int> _lockedReels;

        public List<int> LockedReels
        {
            get
            {
                return _lockedReels;
            }
            set
            {
                // Null becomes an empty list, so CheckCondition can read it without a null check.
                _lockedReels = value ?? new List<int>();
            }
        }

        public CrazyCloverAnticipationData(ClassicAnticipationData cloneObject)
            : base(cloneObject)
        {
            _lockedReels = new List<int>();
        }

        public CrazyCloverAnticipationData(IClassicAnticipationConfig anticipationConfig, int index)
            : base(anticipationConfig, index)
        {
            _lockedReels = new List<int>();
        }

        /// <summary>
        /// Subtracts each locked reel at or left of reel from FoundCount, then adds the full locked
        /// count, and stops acceleration once the total reaches 3. Example: locked {0, 2}, reel 2
        /// and FoundCount 3 give 3 - 2 + 2 = 3, so IsAcceleration becomes false. It is never set to
        /// true here.
        /// </summary>
        public override void CheckCondition(int reel, List<List<int>> viewReels)
        {
            CheckBonusCondition(reel, viewReels);
            var foundBonusCount = FoundCount;
            for (int locReel = 0; locReel <= reel; ++locReel)
            {
                if (_lockedReels.Contains(locReel))
                {
                    --foundBonusCount;
                }
            }
            if (_lockedReels.Count + foundBonusCount >= 3)
            {
                IsAcceleration = false;
            }
        }
    }
}
