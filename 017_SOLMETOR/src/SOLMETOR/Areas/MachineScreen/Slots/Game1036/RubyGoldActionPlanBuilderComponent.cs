/*
 * Plugs this game's builder into the classic builder component. When the base asks for a builder,
 * this component collects the engine, scene and activators from GameEnvironment and the icon
 * lists, gap index and info message from Params, then returns a RubyGoldActionPlanBuilder.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Slots.Game1004;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1036
{
    class RubyGoldActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public RubyGoldActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager) : base(eventAggregator, betManager)
        {
        }

        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            // The scene object with id "Lines" in the root scene becomes the builder's lines scene
            // object.
            SceneObject linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");

            // The animation name is always string.Empty. Each call creates a new
            // BaseWildEnumerator(1), so no two builders share a wild enumerator.
            return new RubyGoldActionPlanBuilder(
                GameEnvironment.ReelEngine,
                linesSceneObject,
                _eventAggregator,
                Params.GapIndex,
                string.Empty,
                GameEnvironment.AnticipatorActivator,
                GameEnvironment.WildActivator,
                GameEnvironment.FeatureActivator,
                GameEnvironment.SlotState,
                Params.WildIcons,
                Params.ScatterIcons,
                Params.SlotInfoMessage,
                new BaseWildEnumerator(1),
                _betManager,
                GetAnticipationModel());
        }
    }
}
