/*
 * Attaches respin animations and sounds to transitions of the CrazyCloverStateMachine, building
 * each one lazily from the CrazyCloverActionPlanBuilder and the spin response. A respin starts by
 * pausing the looping anticipator and maybe playing acceleration, then starts the spin while
 * stamping the time; the stop animation later receives the milliseconds elapsed since that stamp.
 * After each respin or stop the banner is switched between respin, free-spin and idle states, and
 * locked reels are cleared once the MakeRequest-to-StopRespin action is done. Recovery paths
 * rebuild the respin view from the saved reels and then resume the state machine.
 */
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Slots.Game1026.StateMachine;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Ext;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.StateMachine;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots;
using System;
using System.Collections.Generic;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026
{
    class CrazyCloverRespinAnimationComponent : AnimationComponentBase
    {
        protected readonly MachinesEventAggregator _eventAggregator;
        /// <summary>
        /// Banner scene object found in OnInitialize; every animation here posts show and hide
        /// states to it, so OnInitialize must run before any of them plays.
        /// </summary>
        private SceneObject _banner;

        public CrazyCloverRespinAnimationComponent(MachinesEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        protected override void OnInitialize()
        {
            //bind animations to the StateMachine

            _banner = GameEnvironment.RootScene.FindById<SceneObject>("Banner");

            // Requires the environment's state machine to be a CrazyCloverStateMachine; otherwise
            // sm is null and the subscriptions below throw.
            var sm = GameEnvironment.GameStateMachine as CrazyCloverStateMachine<SpinResponseEx>;
            var apb = GameEnvironment.GetActionPlanBuilder<CrazyCloverActionPlanBuilder>();
            // Shared by the closures below: reset when the respin spin starts, read when the stop
            // animation is built.
            var time = DateTime.Now;
            sm.MakeRequest.Entering += () =>
            {
            };

            // Respin start: the sound step runs first, then the time stamp and the start-spin plan
            // run side by side.
            sm.RespinToMakeRequest.SetLazyAnimation(() => new SequenceInterval(

                CreateRespinInitialAnimation(apb),

                new ParallelInterval(
                    new FuncIntervalAction(() => time = DateTime.Now, true),
                    CreateStartSpinAnimation(apb)
                    )
                ));

            // Elapsed time is computed when the lazy animation is created; a stamp taken 1,250 ms
            // earlier passes 1250.
            sm.MakeRequestToStopRespin.SetLazyAnimation(r => RequestToStopRegularSpin(apb, r,
                CreateRespinStopAnimation(apb, r), (int) (DateTime.Now - time).TotalMilliseconds));

            sm.StopToRespin.SetLazyAnimation(r => CreateRespinAnimation(apb, r));
            sm.InitToRespinRecovery.SetLazyAnimation(r => CreateRespinRestoreAnimation(apb, r));
            sm.FreeSpinsRecoveryToRespinRecovery.SetLazyAnimation(r => CreateRespinRestoreAnimation(apb, r));
            // An immediate stop only invokes the builder's onImmedeatlyStop callback.
            sm.StopToImmediatelyStopTransition.SetLazyAnimation(r => CreateImmediatelyStopAction(apb));

            // Locked reels are cleared only after the stop-respin action reports Done, so the stop
            // plan still sees them.
            sm.MakeRequestToStopRespin.Action.Done += () => ClearLockedReels(apb);
        }

        protected virtual AbstractIntervalAction CreateStartSpinAnimation(BaseActionPlanBuilder apb)
        {
            return apb.BuildStartSpinPlan(
                GetRegularSpinConfig(), GetRegularSoundModel(), GameEnvironment.GameConfig.AnticipationConfig);
        }

        /// <summary>
        /// Recovery sequence: loop the anticipator while free spins remain, restore the reels from
        /// ViewReels, then switch the banner to respin and call StateMachine.Resume last.
        /// </summary>
        protected AbstractIntervalAction CreateRespinRestoreAnimation(CrazyCloverActionPlanBuilder apb, SpinResponseEx response)
        {
            return new SequenceInterval(
                new FuncIntervalAction(() =>
                {
                    if (response.FreeSpins.Count > 0)
                    {
                        // The reel argument is ignored by CrazyCloversSoundModel, so this is entry
                        // 2 of its anticipator list, which the sound component fills with
                        // BonusLoop.
                        var sound = GetRegularSoundModel().GetAnticipatorSound(0, 2);
                        if (sound != null)
                        {
                            sound.Loop = true;
                            sound.Play();
                        }
                    }
                }, true),
                apb.BuildRespinRestoreAnimation(response.ViewReels, GetRegularSpinConfig(), GetRegularSoundModel(), GetReelsDimmeds(), GetReelsLighs()),
                new FuncIntervalAction(() =>
                {
                    _banner.PostStateMachineEvent("hide");
                    _banner.PostStateMachineEvent("freespin_hide");
                    _banner.PostStateMachineEvent("respin_show");
                    StateMachine.Resume();
                }, true));
        }

        protected AbstractIntervalAction CreateRespinStopAnimation(CrazyCloverActionPlanBuilder apb, SpinResponseEx response)
        {
            return new SequenceInterval(
                 apb.BuildStopRespinPlan(response.ViewReels,
                GameEnvironment.GameConfig.AnticipationConfig,
                GetRegularSpinConfig(), GetRegularSoundModel(), GetReelsDimmeds(), GetReelsLighs()),
                new FuncIntervalAction(() =>
                {
                    _banner.PostStateMachineEvent("respin_hide");

                    // Example: TotalFreeSpins 3 with IsBegin false shows freespin_show;
                    // TotalFreeSpins 0, or free spins just beginning, gives st_0.
                    string bannerState = response.TotalFreeSpins > 0 && !response.FreeSpins.IsBegin
                        ? "freespin_show"
                        : "st_0";
                    _banner.PostStateMachineEvent(bannerState);

                }, true));
        }

        protected AbstractIntervalAction CreateRespinAnimation(CrazyCloverActionPlanBuilder apb, SpinResponseEx response)
        {
            return new SequenceInterval(
                apb.BuildRespinAnimation(response.ViewReels, response.WinLines, GetRegularSpinConfig(),
                GetRegularSoundModel(), GetReelsDimmeds(), GetReelsLighs()),
                new FuncIntervalAction(() =>
                {
                    // Same test as the stop animation, choosing freespin_hide or hide; respin_show
                    // is posted in either case.
                    string bannerState = response.TotalFreeSpins > 0 && !response.FreeSpins.IsBegin
                        ? "freespin_hide"
                        : "hide";
                    _banner.PostStateMachineEvent(bannerState);
                    _banner.PostStateMachineEvent("respin_show");
                }, true));
        }

        /// <summary>
        /// Collects ReelDimmed0, ReelDimmed1 and so on in order, stopping at the first missing
        /// index; with no ReelDimmed0 the list is empty. Each id is looked up twice.
        /// </summary>
        private List<SceneObject> GetReelsDimmeds()
        {
            var reels = new List<SceneObject>();
            var root = GameEnvironment.RootScene;
            for (int i = 0; root.FindById<SceneObject>("ReelDimmed" + i) != null; ++i)
            {
                reels.Add(root.FindById<SceneObject>("ReelDimmed" + i));
            }
            return reels;
        }

        /// <summary>
        /// Same scan for ReelFrame0, ReelFrame1 and so on, ending at the first gap.
        /// </summary>
        private List<SceneObject> GetReelsLighs()
        {
            var reels = new List<SceneObject>();
            var root = GameEnvironment.RootScene;
            for (int i = 0; root.FindById<SceneObject>("ReelFrame" + i) != null; ++i)
            {
                reels.Add(root.FindById<SceneObject>("ReelFrame" + i));
            }
            return reels;
        }

        private AbstractIntervalAction CreateImmediatelyStopAction(CrazyCloverActionPlanBuilder apb)
        {
            var onImmedeatlyStopAction = new FuncIntervalAction(apb.onImmedeatlyStop, true);
            return onImmedeatlyStopAction;
        }

        /// <summary>
        /// Pauses the anticipator only if it exists (the ?. guards the sound, not its Player), and
        /// plays acceleration only below three locked reels: 2 locked plays it, 3 does not.
        /// </summary>
        private AbstractIntervalAction CreateRespinInitialAnimation(CrazyCloverActionPlanBuilder apb)
        {
            return new FuncIntervalAction(() =>
            {
                GetRegularSoundModel().GetAnticipatorSound(0, 2)?.Player.Pause();
                if (apb.LockedReelsCount < 3)
                {
                    GetRegularSoundModel().GetReelAccelerationSound().Player.Play();
                }
            }, true);
        }

        private void ClearLockedReels(CrazyCloverActionPlanBuilder apb)
        {
            apb.ClearLockedReels();
        }
    }
}
