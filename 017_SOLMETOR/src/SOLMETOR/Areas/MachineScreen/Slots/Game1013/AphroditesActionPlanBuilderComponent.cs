/*
 * Creates the game's action plan builder for the classic builder component. It wires the builder
 * to the scene object with id "Lines" from the root scene, the shared environment services, the
 * component's parameters, event aggregator and bet manager, and the base anticipation model.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1013
{
    public class AphroditesActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public AphroditesActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager)
            : base(eventAggregator, betManager)
        {
        }

        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            SceneObject lines = GameEnvironment.RootScene.FindById<SceneObject>("Lines");

            // An empty animation name is passed; Params.PaysIcons must hold at least one icon
            // because the builder's constructor reads its first entry.
            return new AphroditesActionPlanBuilder(GameEnvironment.ReelEngine, lines, _eventAggregator, Params.GapIndex,
                string.Empty, GameEnvironment.AnticipatorActivator, GameEnvironment.WildActivator,
                GameEnvironment.FeatureActivator, GameEnvironment.SlotState, Params.WildIcons, Params.PaysIcons, Params.ScatterIcons,
                Params.SlotInfoMessage, new ReelsEngine.BaseWildEnumerator(1), _betManager, GetAnticipationModel());
        }
    }
}
