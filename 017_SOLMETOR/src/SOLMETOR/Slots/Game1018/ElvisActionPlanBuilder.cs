/*
 * Builds this slot's reel action plans. The spin-start plan stops animations, hides the win lines
 * and stops the win sound. It then starts the looping spin sound, or resumes it if paused, before
 * the reels accelerate. Icons 11 to 16 get the animation "bonus" or "standard" depending on the
 * win line. When reels stop after anticipation, the spin sound is paused at once, or during
 * autospins only when the slot state raises StopAutospins. Because the sound is paused rather than
 * stopped, the next spin-start plan finds it paused and resumes it.
 */
using System;
using System.Collections.Generic;
using SOLMETOR.Core;
using SOLMETOR.Core.ActionPlan;
using ActionPlans = SOLMETOR.Core.ActionPlan.ActionPlans;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Reels;
using ReelsEngine;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using MathHelper = Evtero.Utils.MathHelper;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Providers;
using BRITEVEX.Machines.Slots.Components.Infra;

namespace SOLMETOR.Slots.Game1018 {
    internal class ElvisActionPlanBuilder: ClassicActionPlanBuilder
    {
        /// <summary>
        /// Pending StopAutospins handler. While it is non-null, no further handler is subscribed;
        /// when raised, it unsubscribes itself and resets this field to null.
        /// </summary>
        private Action _autospinStopEvent;

        public ElvisActionPlanBuilder(ReelEngine engine, SceneObject linesSceneObject, MachinesEventAggregator eventAggregator, int gapIndex, string animationName, IReelAnimationActivator anticipatorActivator, IReelAnimationActivator wildActivator, IReelAnimationActivator featureActivator, SlotStateProvider slotState, List<int> wildIcons, List<int> scatterIcons, SlotInfoMessage slotInfoMessage, IWildEnumerator wildEnumerator, BetManager betManager, ClassicAnticipationModel anticipationModel) : base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator, wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager, anticipationModel)
        {
            
        }

        /// <summary>
        /// The steps run in the order listed, so lines and win sound are cleared before the spin
        /// sound starts and the reels begin moving.
        /// </summary>
        protected override AbstractIntervalAction BuildBaseSpinPlan(ISpinConfig config, IReelSoundModel sounds, IAnticipationConfig anticipatorConfig)
        {
            return new SequenceInterval(
                new FuncIntervalAction(() => {
                    this.engine.StopAllAnimations();
                }),
                SOLMETOR.Areas.Machine.Reels.ClassicActionPlans.Lines.HideAll(_linesSceneObject),
                new FuncIntervalAction(() => {               
                    ActionPlans.Sounds.Stop(sounds.GetWinSound()).End();
                }),
                new FuncIntervalAction(() =>
                {
                    // Looping is set on every spin so the sound keeps playing until a stop plan
                    // pauses it.
                    sounds.GetStartSpinSound().Loop = true;
                    if (sounds.GetStartSpinSound().Player.State == Evtero.AudioPlayers.PlayerState.Paused)
                    {
                        //for stop autospins on bonus
                        sounds.GetStartSpinSound().Player.Resume();
                    }
                    else
                    {
                        // Not paused (never played, or stopped some other way), so playback starts
                        // from the beginning.
                        sounds.GetStartSpinSound().Player.Play();
                    }
                }),
                SpinStart(this.engine, config.SpinStartDelay, new Vector2D(0, (float)config.SpinSpeed), config.AccelerationDuration));
        }

        /// <summary>
        /// For icons 11 to 16, the base name is replaced. Icon 12 on a ClassicLine whose IsBonus is
        /// true gives "bonus"; icon 12 on any other line, or when winLine is null, gives
        /// "standard"; icon 10 keeps the base name. These are the two names listed in
        /// ElvisIconModelComponent.
        /// </summary>
        protected override string GetAnimationName(int iconIndex, int reelNumber, int lineNumber, Line winLine) {
            var name = base.GetAnimationName(iconIndex, reelNumber, lineNumber, winLine);

            var machinesLine = winLine as ClassicLine;
            if (iconIndex >= 11 && iconIndex <= 16)
                name = machinesLine != null && machinesLine.IsBonus ? "bonus" : "standard";
            return name;
        }

        public override AbstractIntervalAction BuildStopAnticipatedSpinPlan(List<List<int>> viewReels, IAnticipationConfig config, ISpinConfig spinConfig, IReelSoundModel sounds)
        {
            List<AbstractIntervalAction> actions = new List<AbstractIntervalAction>();

            // An anticipation model, if set, builds the stop plan; otherwise the shared
            // AnticipationSpinStop plan is used with the anticipator activator.
            var anticipatedPlan = _anticipationModel != null ? _anticipationModel.BuildAnticipatedSpinStopPlan(viewReels, spinConfig, sounds)
                : ActionPlans.Spin.AnticipationSpinStop(this.engine, viewReels, config, spinConfig, anticipatorActivator, sounds);
            
            actions.Add(anticipatedPlan);
            // During autospins the spin sound is not paused after each spin; it keeps looping
            // until autospins end.
            if (_slotState.IsAutospins)
            {
                // The null check runs when the plan is built, while the subscription itself
                // happens later, when this step executes.
                if (_autospinStopEvent == null)
                    actions.Add(new FuncIntervalAction(() =>
                    {
                        _autospinStopEvent = () =>
                        {
                            sounds.GetStartSpinSound().Player.Pause();
                            _slotState.StopAutospins -= _autospinStopEvent;
                            _autospinStopEvent = null;
                        };
                        _slotState.StopAutospins += _autospinStopEvent;
                    }));
            }
            else
            {
                // Outside autospins, the spin sound is paused as the last step, after the reels
                // have stopped.
                actions.Add(new FuncIntervalAction(() => { sounds.GetStartSpinSound().Player.Pause(); }));
            }
            return new SequenceInterval(actions);
        }
    }
}
