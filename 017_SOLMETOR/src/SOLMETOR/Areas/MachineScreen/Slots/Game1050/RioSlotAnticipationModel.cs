/*
 * Changes how the classic anticipation model speeds reels up. When the anticipation data marks
 * acceleration, stopping a reel sets the reel after it to double the spin speed.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero.Actions;
using Evtero.Actions.Interval;
using ReelsEngine;
using ReelsEngine.BaseGame.Config;
using SOLMETOR.Areas.MachineScreen.Config;
using Evtero;


namespace SOLMETOR.Areas.MachineScreen.Slots.Game1050
{
    internal class RioSlotAnticipationModel : ClassicAnticipationModel
    {
        public RioSlotAnticipationModel(ReelEngine engine, IReelStateProvider reelStateProvider, IClassicAnticipationConfig anticipationConfig, bool isGameWithGaps)
            : base(engine, reelStateProvider, anticipationConfig, isGameWithGaps)
        {
        }

        protected override AbstractIntervalAction AccelerationOperation(int reel, List<List<int>> viewReels, ClassicAnticipationData anticipData, ISpinConfig spinConfig, IReelSoundModel soundModel)
        {
            AbstractIntervalAction anticipationOperation = new EmptyIntervalAction();

            if (anticipData.IsAcceleration)
            {
                // The work is deferred: running the returned action only registers a stop callback
                // for this reel and does not change any velocity itself.
                anticipationOperation = new FuncIntervalAction(() =>
                {
                    AddReelStopAction(reel, () =>
                    {
                        // The last reel has no successor, and nothing is sped up once an immediate
                        // stop has been flagged.
                        if (reel < viewReels.Count - 1 && !_wasImmediatelyStop)
                        {
                            // Sets the next reel's vertical velocity to twice the configured spin
                            // speed, so a speed of 10 gives 20.
                            _engine.ChangeVelocity(reel + 1, new Vector2D(0, spinConfig.SpinSpeed * 2));
                        }
                    });
                });
            }

            return anticipationOperation;

        }
    }
}
