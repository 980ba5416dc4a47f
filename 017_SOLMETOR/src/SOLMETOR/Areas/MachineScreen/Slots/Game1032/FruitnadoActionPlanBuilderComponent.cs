/*
 * Creates the game's action plan builder from the game environment and parameters, passing the
 * scene object with id "Lines", the gap index, wild and scatter icons, a wild enumerator built
 * with 1, and an anticipation model. GetAnticipationModel returns null when the game's
 * anticipation config does not implement IClassicAnticipationConfig, and the builder then has no
 * model.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Config;
using SOLMETOR.Areas.MachineScreen.Reels;

using Evtero.Scene.V2;

using ReelsEngine;

using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.ReelNetAPI;

using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots.Components.Infra;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
    internal class FruitnadoActionPlanBuilderComponent : ClassicActionPlanBuilderComponent
    {
        public FruitnadoActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager)
            : base(eventAggregator, betManager)
        {
        }

        protected override BaseActionPlanBuilder CreateActionPlanBuilder()
        {
            SceneObject linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>("Lines");
            return new FruitnadoActionPlanBuilder(GameEnvironment.ReelEngine, linesSceneObject, _eventAggregator, Params.GapIndex, string.Empty, GameEnvironment.AnticipatorActivator, GameEnvironment.WildActivator, GameEnvironment.FeatureActivator, GameEnvironment.SlotState, Params.WildIcons, Params.ScatterIcons, Params.SlotInfoMessage, new BaseWildEnumerator(1), _betManager, GetAnticipationModel());
        }
        
        protected virtual ClassicAnticipationModel GetAnticipationModel()
        {
            var config = GameEnvironment.GameConfig.AnticipationConfig as IClassicAnticipationConfig;
            // A gap index of -1 or lower means the reels have no gaps.
            var withGaps = Params.GapIndex > -1;
            var reelStateProvider = new DefaultReelStateProvider(GameEnvironment.GameStateMachine);
	        if (config == null)
	        {
	            return null;
	        }
	        
	        // With this model type the builder adds the anticipated free-spin stop; with any other
	        // type that step is skipped.
	        return new FruitnadoAnticipationModel(GameEnvironment.ReelEngine, reelStateProvider, config, withGaps);
        }
    }
}
