/*
 * Supplies the slot with a ClassicActionPlanBuilder. It is wired to the reel engine, the "Lines"
 * scene object, the machine event aggregator, the bet manager and the game's activators, icons and
 * slot state. It also attaches a classic anticipation model when the game config provides one.
 */
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Config;
using SOLMETOR.Areas.MachineScreen.Reels;
using ReelsEngine;
using ReelsEngine.BaseGame;
using Evtero;
using Evtero.Scene.V2;
using BRITEVEX.Machines;

namespace SOLMETOR.Areas.Machine.Components
{
	public class ClassicActionPlanBuilderComponent : ActionPlanBuilderComponent {
	    protected readonly MachinesEventAggregator _eventAggregator;
	    protected readonly BetManager _betManager;

	    public ClassicActionPlanBuilderComponent(
            MachinesEventAggregator eventAggregator,
            BetManager betManager) {
	    		_eventAggregator = eventAggregator;
	    		_betManager = betManager;
	    	}

	    protected override BaseActionPlanBuilder CreateActionPlanBuilder()
		{
            // The builder receives whatever this lookup by id returns for "Lines".
            var linesScene = GameEnvironment.RootScene.FindById<SceneObject>("Lines");

			return new ClassicActionPlanBuilder(GameEnvironment.ReelEngine, 
                linesScene, _eventAggregator, Params.GapIndex, string.Empty, 
				GameEnvironment.AnticipatorActivator, GameEnvironment.WildActivator, 
				GameEnvironment.FeatureActivator, GameEnvironment.SlotState,
                Params.WildIcons, Params.ScatterIcons, Params.SlotInfoMessage,  
                new BaseWildEnumerator(1), _betManager,
                GetAnticipationModel());
		}

		protected virtual ClassicAnticipationModel GetAnticipationModel()
		{
		    var ac = GameEnvironment.GameConfig.AnticipationConfig as IClassicAnticipationConfig;
            // Reels are treated as scripted whenever a gap index is set. For example, GapIndex 0
            // gives true and -1 gives false.
            var scriptReels = Params.GapIndex > -1;
		    var wc = new DefaultReelStateProvider(GameEnvironment.GameStateMachine);

		    // Games whose anticipation config is not an IClassicAnticipationConfig get a null
		    // model passed to the builder.
		    return ac == null ? null : 
                new ClassicAnticipationModel(
                    GameEnvironment.ReelEngine, wc, ac, scriptReels);
		}
    }
}
