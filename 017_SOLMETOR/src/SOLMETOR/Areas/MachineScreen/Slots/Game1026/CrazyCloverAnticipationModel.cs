using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Config;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame.Config;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026
{
    /// <summary>
    /// Anticipation model that skips locked reels when it picks spin delays, sounds and the last
    /// reel.
    /// </summary>
    class CrazyCloverAnticipationModel : ClassicAnticipationModel
    {
        List<int> _lockedReels;

        public bool IsImmedeatelyStoped { get; set; }

        public List<int> LockedReels
        {
            get
            {
                return _lockedReels;
            }
            set
            {
                _lockedReels = value ?? new List<int>();
                foreach (ClassicAnticipationData data in _anticipationConfig)
                {
                    // With 1 or 2 locked reels, acceleration may start with no icons; otherwise
                    // the threshold is 10.
                    data.StartAccelerateIconsCount = _lockedReels.Count > 0 && _lockedReels.Count < 3 ? 0 : 10;
                    (data as CrazyCloverAnticipationData).LockedReels = _lockedReels;
                }
            }
        }

        public CrazyCloverAnticipationModel(ReelEngine engine, IReelStateProvider reelStateProvider, IClassicAnticipationConfig anticipationConfig, bool isGameWithGaps)
            : base(engine, reelStateProvider, anticipationConfig, isGameWithGaps)
        {
            _lockedReels = new List<int>();
        }

        protected override int GetSpinDelay(int reel, bool isAccelerate, ISpinConfig spinConfig)
        {
            // The base delay is worked out on the reel's rank among the unlocked reels, so the
            // delays stay packed. A locked reel gets a fixed 10.
            var spinDelay = base.GetSpinDelay(GetReelNumberWithoutLocked(reel), isAccelerate, spinConfig);
            if (_lockedReels.Contains(reel))
            {
                spinDelay = 10;
            }
            return spinDelay;
        }

        public override AbstractIntervalAction BuildAnticipatedSpinStopPlan(List<List<int>> viewReels, ISpinConfig spinConfig, IReelSoundModel soundModel)
        {
            // Clears the immediate-stop flag at every anticipated stop, so the flag lasts only one
            // spin.
            IsImmedeatelyStoped = false;
            return base.BuildAnticipatedSpinStopPlan(viewReels, spinConfig, soundModel);
        }

        protected override AbstractIntervalAction AnticipationOperation(int reel, List<List<int>> viewReels, ClassicAnticipationData anticipData, ISpinConfig spinConfig, IReelSoundModel soundModel)
        {
            var operationSequence = new List<AbstractIntervalAction> { DefaultAnticipateOperation(reel, spinConfig, soundModel) };
            if (viewReels[reel].Any(icon => anticipData.Icons.Contains(icon)) ||
                (GetReelNumberWithoutLocked(reel) == GetReelNumberWithoutLocked(viewReels.Count - 1) && _lockedReels.Count == 0 && anticipData.FoundCount == 2))
            {
                // Если упал хотя бы один бонус или анти бонус на последней рилле в игре без локов
                operationSequence.Add(new FuncIntervalAction(() =>
                {
                    // Takes a copy of the locks as they were when the stop was planned, so later
                    // changes do not affect this reel stop.
                    var tempLockedReels = new List<int>(_lockedReels);
                    AddReelStopAction(reel, () =>
                    {
                        var soundIndex = 0;
                        var foundBonusCount = anticipData.FoundCount;
                        for (int locReel = 0; locReel <= reel; ++locReel)
                        {
                            if (tempLockedReels.Contains(locReel))
                            {
                                --foundBonusCount;
                            }
                        }
                        // Sound index 1 plays when the last unlocked reel stops with 2 found and
                        // no locks, when 3 are found with no locks, or when exactly one new bonus
                        // lands while 1 or 2 reels are locked.
                        if ((GetReelNumberWithoutLocked(reel) == GetReelNumberWithoutLocked(viewReels.Count - 1) && anticipData.FoundCount == 2 && tempLockedReels.Count == 0) ||
                            ((tempLockedReels.Count == 0 && anticipData.FoundCount == 3) || (tempLockedReels.Count > 0 && tempLockedReels.Count < 3 && foundBonusCount == 1)))
                        {
                            soundIndex = 1;
                        }

                        var anticipatorSound = soundModel.GetAnticipatorSound(0, soundIndex);
                        if (anticipatorSound != null && !IsImmedeatelyStoped)
                        {
                            anticipatorSound.Stop();

                            var respinInitSound = soundModel.GetAnticipatorSound(0, 2);
                            if (respinInitSound != null && soundIndex == 1)
                            {
                                respinInitSound.Player.Pause();
                            }

                            anticipatorSound.Play();
                        }
                    });
                }));
            }
            return new SequenceInterval(operationSequence);
        }

        protected override AbstractIntervalAction AccelerationOperation(int reel, List<List<int>> viewReels, ClassicAnticipationData anticipData, ISpinConfig spinConfig, IReelSoundModel soundModel)
        {
            AbstractIntervalAction accelerationAction = new EmptyIntervalAction();
            var accelerateSound = soundModel.GetReelAccelerationSound();
            if (anticipData.IsAcceleration && accelerateSound != null)
            {
                // Проигрывается при остановке каждой риллы во время анти бонуса
                accelerationAction = new FuncIntervalAction(() => AddReelStopAction(reel, () =>
                {
                    var respinInitSound = soundModel.GetAnticipatorSound(0, 2);
                    // The acceleration sound restarts on every stop before the last unlocked reel
                    // and is stopped on the last one, or at once after an immediate stop.
                    if (GetReelNumberWithoutLocked(reel) < GetReelNumberWithoutLocked(viewReels.Count - 1) && !IsImmedeatelyStoped)
                    {
                        respinInitSound.Player.Pause();
                        accelerateSound.Stop();
                        accelerateSound.Play();
                    }
                    else
                    {
                        accelerateSound.Stop();
                    }
                }));
            }
            return accelerationAction;
        }

        protected override ClassicAnticipationData CopyAnticipationData(ClassicAnticipationData anticipData)
        {
            return new CrazyCloverAnticipationData(anticipData);
        }

        protected override ClassicAnticipationData CreateAnticipationData(IClassicAnticipationConfig config, int index)
        {
            return new CrazyCloverAnticipationData(config, index);
        }

        /// <summary>
        /// Maps a reel to its index among the unlocked reels. With reels 0 and 2 locked, reel 3
        /// maps to 1. A locked reel 0 with nothing unlocked before it maps to 0.
        /// </summary>
        int GetReelNumberWithoutLocked(int reel)
        {
            int reelNumber = reel;
            if (_lockedReels.Count > 0)
            {
                int counter = -1;
                for (int locReel = 0; locReel <= reel; locReel++)
                {
                    if (!_lockedReels.Contains(locReel))
                    {
                        counter += 1;
                    }
                }
                reelNumber = counter > -1 ? counter : 0;
            }
            return reelNumber;
        }
    }
}
