/*
 * Supplies the MidNightActionPlanBuilder to the classic action-plan component. The builder is
 * wired from the shared game environment, the game parameters and the aggregator and bet manager
 * passed in.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1003;
using SOLMETOR.Slots.Game1003;
using ReelsEngine;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1041
{
    public class MidNightActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public MidNightActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager) : base(eventAggregator, betManager)
        {

        }

        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            // The scene object with id "Lines" is looked up in the root scene so that the builder
            // can show and hide paylines on it.
            var linesSceneObject = GameEnvironment.RootScene.FindById<Evtero.Scene.V2.SceneObject>("Lines");

            // An empty animation name is passed, and the builder is given its own new wild
            // enumerator and the base component's anticipation model.
            return new MidNightActionPlanBuilder(GameEnvironment.ReelEngine, linesSceneObject, _eventAggregator, Params.GapIndex,
                string.Empty, GameEnvironment.AnticipatorActivator, GameEnvironment.WildActivator,
                GameEnvironment.FeatureActivator,
                GameEnvironment.SlotState, Params.WildIcons, Params.ScatterIcons, Params.SlotInfoMessage, new BaseWildEnumerator(1), _betManager, GetAnticipationModel(), Params.BonusIcons);
        }
    }
}
