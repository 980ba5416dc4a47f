/*
 * Extends classic reel anticipation with an AnticipationReel background and sound volume handling.
 * While acceleration is flagged for a reel, a callback tied to that reel mutes the start-spin and
 * anticipator sounds, restarts the acceleration sound and shows the background for the next reel.
 * On the last reel or an immediate stop, it restores the volumes instead. After the full
 * anticipated stop plan, the background is hidden and the volumes return to 1.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Config;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.AudioPlayers;
using Evtero.Ext;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.ReelNetAPI;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1042
{
    internal class HippolytaAnticipationModel: ClassicAnticipationModel
    {
        private SceneObject _anticipationBackContainer;

        public HippolytaAnticipationModel(ReelEngine engine, IReelStateProvider reelStateProvider,
            IClassicAnticipationConfig anticipationConfig, bool isGameWithGaps, SceneObject anticipationBackContainer) :
            base(engine, reelStateProvider, anticipationConfig, isGameWithGaps)
        {
            _anticipationBackContainer = anticipationBackContainer;
        }
        
        /// <summary>
        /// Runs the base stop plan first, so the cleanup below happens only after it finishes.
        /// </summary>
        public override AbstractIntervalAction BuildAnticipatedSpinStopPlan(List<List<int>> viewReels, ISpinConfig spinConfig, 
            IReelSoundModel soundModel)
        {
            return new SequenceInterval(
                base.BuildAnticipatedSpinStopPlan(viewReels, spinConfig, soundModel),
                new FuncIntervalAction(() =>
                {
                    _anticipationBackContainer.PostStateMachineEvent("hide_all");
                        
                    // The start-spin sound is restored only when the anticipator sound isn't
                    // playing, matching the condition used when it was muted.
                    if (soundModel.GetAnticipatorSound(5, 0).Player.State != PlayerState.Playing)
                    {
                        soundModel.GetStartSpinSound().SoundModel.Volume = 1f;
                    }
                        
                    soundModel.GetAnticipatorSound(5, 0).SoundModel.Volume = 1f;
                }));                
        }

        /// <summary>
        /// Returns an EmptyIntervalAction unless acceleration is flagged for this reel and an
        /// acceleration sound exists.
        /// </summary>
        protected override AbstractIntervalAction AccelerationOperation(int reel, List<List<int>> viewReels,
            ClassicAnticipationData anticipData, ISpinConfig spinConfig, IReelSoundModel soundModel)
        {
            AbstractIntervalAction accelerateAction = new EmptyIntervalAction();
            var accelerateSound = soundModel.GetReelAccelerationSound();

            if (anticipData.IsAcceleration && accelerateSound != null)
            {
                // The callback is handed to AddReelStopAction only when this action runs, not when
                // the plan is built.
                accelerateAction = new FuncIntervalAction(() => AddReelStopAction(reel, () =>
                {
                    var startSpinSound = soundModel.GetStartSpinSound();
                    var anticSound = soundModel.GetAnticipatorSound(5, 0);

                    _anticipationBackContainer.PostStateMachineEvent("hide_all");

                    // With five reels, reels 0 to 3 take this branch unless the spin was stopped
                    // immediately, while reel 4 restores the volumes.
                    if (reel < viewReels.Count - 1 && !_wasImmediatelyStop)
                    {
                        if (anticSound.Player.State != PlayerState.Playing)
                        {
                            startSpinSound.SoundModel.Volume = 0f;
                        }

                        anticSound.SoundModel.Volume = 0f;
                        // Stopping before playing restarts the acceleration sound for each
                        // following reel.
                        accelerateSound.Stop();
                        accelerateSound.Play();

                        // The event is named by the next reel's index, so reel index 0 stopping
                        // shows "show_reel1".
                        _anticipationBackContainer.PostStateMachineEvent("show_reel" + (reel + 1));
                    }
                    else
                    {
                        if (anticSound.Player.State != PlayerState.Playing)
                        {
                            startSpinSound.SoundModel.Volume = 1f;
                        }
                        
                        anticSound.SoundModel.Volume = 1f;
                        accelerateSound.Stop();
                    }
                }));
            }

            return accelerateAction;
        }
    }
}
