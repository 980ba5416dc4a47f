/*
 * Supplies the Gargantuwin action-plan builder to the component pipeline, filling its constructor
 * from the game environment and the component parameters.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Reels;
using BRITEVEX.Machines;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1049
{
    class GargantuwinActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public GargantuwinActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager)
            : base(eventAggregator, betManager)
        {
        }


        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            // The "Lines" scene object is looked up by id in the root scene on each call and
            // passed on as the builder's line layer.
            var linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");

            // Arguments follow the base builder's order: an empty animation name, the shared
            // activators and slot state, wild and scatter icons from Params, a new
            // BaseWildEnumerator(1), and the model from the inherited GetAnticipationModel.
            return new GargantuwinActionPlanBuilder(GameEnvironment.ReelEngine,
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
