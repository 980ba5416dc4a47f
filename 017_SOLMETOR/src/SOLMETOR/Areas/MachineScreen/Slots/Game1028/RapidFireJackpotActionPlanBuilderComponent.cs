/*
 * Supplies the Game1028 action plan builder to the machine's component system by overriding the
 * factory method of the classic builder component. The builder is assembled from the shared game
 * environment, the component parameters, and the event aggregator and bet manager received in the
 * constructor.
 */
using SOLMETOR.Areas.Machine.Components;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;
using Evtero.Scene.V2;


namespace SOLMETOR.Areas.MachineScreen.Slots.Game1028
{
    public class RapidFireJackpotActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public RapidFireJackpotActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager)
            : base(eventAggregator, betManager)
        {
        }

        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            // The builder shows and hides line overlays through the scene object that has the id
            // "Lines" in the root scene.
            var linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");
            return new RapidFireJackpotActionPlanBuilder(GameEnvironment.ReelEngine,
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
                new ReelsEngine.BaseWildEnumerator(1),
                _betManager,
                GetAnticipationModel(),
                Params.BonusIcons);
        }
    }
}
