/*
 * Builds the start-of-spin action sequence for this slot by overriding the base spin plan of the
 * classic builder. When a base spin begins, the plan stops reel animations, hides the win lines,
 * silences the win sound, starts the looping spin sound and then hands off to SpinStart. All five
 * steps run in that order inside one SequenceInterval.
 */
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Reels;
using SOLMETOR.Slots.Game1012.Bonus;
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.Config;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components.Infra;
using Evtero.Actions.Interval;
using SOLMETOR.Core.ActionPlan;
using ActionPlans = SOLMETOR.Core.ActionPlan.ActionPlans;
using System.Collections.Generic;
using BRITEVEX.Shared;
using SOLMETOR.Areas.Machine.Components;
using BRITEVEX.Shared.Common;
using Evtero.Actions;
using Core;
using Evtero.AudioPlayers;
using SF.Common;

namespace SOLMETOR.Slots.Game1030
{
    class SparkleGlitterGleamActionPlanBuilder : ClassicActionPlanBuilder
    {
        public SparkleGlitterGleamActionPlanBuilder(
            ReelEngine engine,
            SceneObject linesSceneObject,
            MachinesEventAggregator eventAggregator,
            int gapIndex,
            string animationName,
            IReelAnimationActivator anticipatorActivator,
            IReelAnimationActivator wildActivator,
            IReelAnimationActivator featureActivator,
            SlotStateProvider slotState,
            List<int> wildIcons,
            List<int> scatterIcons,
            SlotInfoMessage slotInfoMessage,
            IWildEnumerator wildEnumerator,
            BetManager betManager,
            ClassicAnticipationModel anticipationModel)
            : base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator, wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager, anticipationModel)
        {
        }

        /// <summary>
        /// Cleanup of the previous win comes before the reels start, so no win animation, line or
        /// win sound is left over while the reels move.
        /// </summary>
        protected override AbstractIntervalAction BuildBaseSpinPlan(
            ISpinConfig config,
        IReelSoundModel sounds,
            IAnticipationConfig anticipatorConfig)
        {
            return
                new SequenceInterval(
                    new FuncIntervalAction(
            () =>
                        {
                            engine.StopAllAnimations();
                        }, true),
                    ClassicActionPlans.Lines.HideAll(_linesSceneObject),
            new FuncIntervalAction(
            () =>
                        {
                            // The Stop plan is created and its End called inside this callback,
                            // rather than being placed in the sequence as its own step.
                            ActionPlans.Sounds.Stop(sounds.GetWinSound()).End();
                        }, true),
            new FuncIntervalAction(
           () =>
           {
               // Looping is set before playback so the spin sound repeats for as long as the reels
               // keep spinning.
               sounds.GetStartSpinSound().Loop = true;
               // A paused player is resumed so it carries on from where it stopped; in any other
               // state playback is started with Play.
               if (sounds.GetStartSpinSound().Player.State == PlayerState.Paused)
               {
                   sounds.GetStartSpinSound().Player.Resume();
               }
               else
               {
                   sounds.GetStartSpinSound().Player.Play();
               }
           }, true),
            SpinStart(engine, config.SpinStartDelay,
                  new Vector2D(0, config.SpinSpeed),
                  config.AccelerationDuration)
        );


        }
    }
}
