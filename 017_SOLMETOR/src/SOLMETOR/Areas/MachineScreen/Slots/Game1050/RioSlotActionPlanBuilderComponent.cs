/*
 * Creates the Rio slot's action-plan builder for the component pipeline. CreateActionPlanBuilder
 * gathers scene, engine and parameter values and calls GetAnticipationModel, which this class
 * overrides so the builder receives a RioSlotAnticipationModel.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Config;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1050
{
    class RioSlotActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public RioSlotActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager)
            : base(eventAggregator, betManager)
        {
        }


        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            // Looked up by id on each call and handed to the builder as its line layer.
            var linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");


            // An empty animation name and a new BaseWildEnumerator(1) are passed. The last
            // argument comes from the override below.
            return new RioSlotActionPlanBuilder(GameEnvironment.ReelEngine,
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
                                                 GetAnticipationModel());
        }

        protected override ClassicAnticipationModel GetAnticipationModel()
        {
            // The as-cast yields null when the anticipation settings are absent or are not a
            // classic config.
            var anticipationConfig = GameEnvironment.GameConfig.AnticipationConfig as IClassicAnticipationConfig;
            // A gap index of 0 or more turns gap handling on; -1 means no gaps.
            var isGameWithGaps = Params.GapIndex > -1;

            var reelStateProvider = new DefaultReelStateProvider(GameEnvironment.GameStateMachine);

            // Without a classic config no model is built and the builder receives null. The reel
            // state provider reads from the game state machine.
            return anticipationConfig == null ? null : new RioSlotAnticipationModel(GameEnvironment.ReelEngine, reelStateProvider, anticipationConfig, isGameWithGaps);
        }
    }
}
