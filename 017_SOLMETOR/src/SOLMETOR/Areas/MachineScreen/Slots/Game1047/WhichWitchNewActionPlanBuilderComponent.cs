/*
 * Creates the game-specific action plan builder, which gets its scene and engine objects from the
 * shared game environment and its settings from the component parameters. The "Lines" scene object
 * is looked up by id each time a builder is created. The builder is given an empty animation name
 * and a BaseWildEnumerator(1), and the rest comes from the base component's fields.
 */
using SOLMETOR.Areas.Machine.Components;
using BRITEVEX.Machines;
using Evtero;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1047
{
    class WhichWitchNewActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public WhichWitchNewActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager)
            : base(eventAggregator, betManager)
        {
        }

        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            var linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");
            return new WhichWitchNewActionPlanBuilder(GameEnvironment.ReelEngine, linesSceneObject, _eventAggregator, Params.GapIndex, string.Empty,
                                                    GameEnvironment.AnticipatorActivator, GameEnvironment.WildActivator,
                                                    GameEnvironment.FeatureActivator, GameEnvironment.SlotState,
                                                    Params.WildIcons, Params.ScatterIcons, Params.SlotInfoMessage, new BaseWildEnumerator(1), _betManager, GetAnticipationModel());
        }
    }
}
