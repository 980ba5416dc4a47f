/*
 * Creates this game's action plan builder. It finds the "Lines" scene object under the root scene,
 * which is the object the builder shows and hides win lines on. It also passes the game
 * environment's reel engine, activators and slot state, the configured gap, wild, scatter and info
 * message parameters, and the component's event aggregator and bet manager.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Reels;
using JetBrains.Annotations;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1035
{
    class AphroditesJackpotActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public AphroditesJackpotActionPlanBuilderComponent([NotNull] MachinesEventAggregator eventAggregator, [NotNull] BetManager betManager) : base(eventAggregator, betManager)
        {
        }

        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            SceneObject linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");
            // The animation name passed is empty and the wild enumerator is built with 1; the
            // arguments follow the builder constructor's parameter order exactly.
            return new AphroditesJackpotActionPlanBuilder(GameEnvironment.ReelEngine, linesSceneObject, _eventAggregator, Params.GapIndex, string.Empty, GameEnvironment.AnticipatorActivator, GameEnvironment.WildActivator, GameEnvironment.FeatureActivator, GameEnvironment.SlotState, Params.WildIcons, Params.ScatterIcons, Params.SlotInfoMessage, new BaseWildEnumerator(1), _betManager, GetAnticipationModel());
        }
    }
}
