/*
 * Supplies ElvisActionPlanBuilder to the component framework, filling its many arguments from
 * GameEnvironment, Params and this component's event aggregator and bet manager.
 */
using Evtero.Scene.V2;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Reels;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;

namespace SOLMETOR.Slots.Game1018 {
    internal class ElvisActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public ElvisActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager)
            : base(eventAggregator, betManager)
        {
        }
      
        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            // The "Lines" scene object is what the builder's spin plan hides at the start of each
            // spin.
            var lineSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");
          
            // An empty animation name and a new BaseWildEnumerator are passed on every call.
            return  new ElvisActionPlanBuilder(GameEnvironment.ReelEngine, lineSceneObject, this._eventAggregator, Params.GapIndex, string.Empty,
                GameEnvironment.AnticipatorActivator, GameEnvironment.WildActivator, GameEnvironment.FeatureActivator, GameEnvironment.SlotState,
                Params.WildIcons, Params.ScatterIcons, Params.SlotInfoMessage, new ReelsEngine.BaseWildEnumerator(1), this._betManager, this.GetAnticipationModel());
        }
    }
}
