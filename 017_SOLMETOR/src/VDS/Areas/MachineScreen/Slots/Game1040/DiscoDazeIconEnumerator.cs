/*
 * Produces reel icon indices like the classic enumerator, but encodes the current bonus type into
 * bonus icons by adding a multiple of 100.
 */
using SOLMETOR.Areas.Machine.Reels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VDS.Areas.MachineScreen.Slots.Game1040
{
    class DiscoDazeIconEnumerator : ClassicIconEnumerator
    {
        private List<int> _bonusIcon;

        public int CurrentBonusType { get; set; }

        public DiscoDazeIconEnumerator(int reelCount, int lineCount, int gapIndex, List<int> bonusIcon)
            : base(reelCount, lineCount, gapIndex)
        {
            _bonusIcon = bonusIcon;
            CurrentBonusType = 0;
        }

       public override int GetNext(int reelIndex, uint enumerationIndex)
        {
            var iconIndex = base.GetNext(reelIndex, enumerationIndex);
            // For example, bonus icon 7 with CurrentBonusType 1 becomes 7 + 200 = 207;
            // DiscoDazeIconModel splits it back with /100 and %100.
            if (_bonusIcon.Contains(iconIndex))
                iconIndex += 100 * (CurrentBonusType + 1);
            return iconIndex;
        }
    }
}
