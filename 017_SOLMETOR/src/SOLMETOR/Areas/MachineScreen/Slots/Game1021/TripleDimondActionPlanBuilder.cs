/*
 * Customises the classic action plan for auto-spins that end with no winning line. Instead of the
 * base animation, a 1500 ms delay runs in parallel with a no-win info panel message built from the
 * bet manager's line count and per-line bet. Spins with at least one winning line go to the base
 * plan unchanged. TripleDimondActionPlanBuilderComponent builds this builder from GameEnvironment
 * and the component's parameters, so the override applies wherever that component stands in for
 * the classic builder component.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Core.ActionPlan;
using Evtero.Actions.Interval;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.Config;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components.Infra;
using Evtero.Actions;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Reels;
using BRITEVEX.Machines.Slots;


namespace SOLMETOR.Areas.MachineScreen.Slots.Game1021
{
    class TripleDimondActionPlanBuilder : ClassicActionPlanBuilder
    {
        public TripleDimondActionPlanBuilder(ReelEngine engine, SceneObject linesSceneObject, MachinesEventAggregator eventAggregator, int gapIndex, string animationName, IReelAnimationActivator anticipatorActivator, IReelAnimationActivator wildActivator, IReelAnimationActivator featureActivator, SlotStateProvider slotState, List<int> wildIcons, List<int> scatterIcons, SOLMETOR.Areas.Machine.Info.SlotInfoMessage slotInfoMessage, IWildEnumerator wildEnumerator, BetManager betManager, ClassicAnticipationModel anticipationModel)
            : base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator, wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager, anticipationModel)
        {
        }

        public override AbstractIntervalAction BuildAutoSpinsLineAnimation(System.Collections.Generic.List<ReelsEngine.BaseGame.ReelNetAPI.Line> winLines, System.Collections.Generic.List<System.Collections.Generic.List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds)
        {
            // An empty win list selects the no-win path; any winning line falls through to the
            // base animation at the end.
            if (winLines.Count < 1)
            {
                var total = _betManager.TotalBet;
                var lines = _betManager.CurrentLines - 1;
                var bet = total / lines;

                // Both children run side by side, so the 1500 ms delay holds the auto-spin plan
                // open while the no-win message is shown.
                var result = new ParallelInterval(
                      SOLMETOR.Core.ActionPlan.ActionPlans.Delay(1500),
                      ClassicActionPlans.InfoPanel.NoWin(_eventAggregator , lines, bet)
              );
                return result;
            }
            return base.BuildAutoSpinsLineAnimation(winLines, viewReels, config, sounds);
        }
    }

    class TripleDimondActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public TripleDimondActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager)
            : base(eventAggregator, betManager)
        {
        }

        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            // The lines layer is looked up by the id "Lines" in the root scene each time a builder
            // is created, and is handed to the builder as its lines scene object.
            SceneObject linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");
            // Passes an empty animation name and a BaseWildEnumerator built with 1; the other
            // arguments come straight from GameEnvironment, Params and this component's aggregator
            // and bet manager.
            return new TripleDimondActionPlanBuilder(
                GameEnvironment.ReelEngine, linesSceneObject, _eventAggregator,
                Params.GapIndex, string.Empty,
                GameEnvironment.AnticipatorActivator, GameEnvironment.WildActivator, GameEnvironment.FeatureActivator,
                GameEnvironment.SlotState, Params.WildIcons, Params.ScatterIcons, Params.SlotInfoMessage,
                new ReelsEngine.BaseWildEnumerator(1),
                _betManager,
                GetAnticipationModel()
                );
        }
    }
}
