/*
 * Game1007 assembles its slot from classic reel, icon, state-machine and action-plan parts. It
 * borrows the reel config and bottom panel from Game1004 types, adds its own anticipation sounds
 * and bonus start, and appends a reels effect. The bonus start opens a BonusGame1007Controller
 * through the controller factory with a loading overlay. The controller is configured with the
 * current game id, restore flag, canvas and view context before it runs, and its result is
 * surfaced as an operation result of double.
 */
using System.Threading.Tasks;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Slots.Game1007;
using Evtero.Scene.V2;
using SF.Common.Controllers.Infra;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.UI;
using VDS.Areas.MachineScreen;
using VDS.Areas.MachineScreen.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1007 {
	class ReigningDiamondsStartBonusGameComponent : StartBonusGameComponent {
		/// <summary>
		/// Kept here as well as passed to the base, because CreateShowTask needs the factory and
		/// the overlay to build the bonus controller.
		/// </summary>
		private readonly ControllerFactory _controllerContext;
		private readonly IOverlayFactory _loadingOverlayFactory;

		public ReigningDiamondsStartBonusGameComponent( ControllerFactory controllerContext, UIFactory uiFactory,
			IOverlayFactory loadingOverlayFactory, IGameApi gameApi, ExecutionStrategies executionStrategies, CommandFactory commandFactory, MachineTable machineTable, MachinesEventAggregator eventAggregator, SF.Common.AppEventAggregator appEventAggregator, BetManager betManager
			)
			: base( controllerContext, uiFactory, loadingOverlayFactory, gameApi, executionStrategies, commandFactory, machineTable, eventAggregator, appEventAggregator, betManager ){
			_controllerContext = controllerContext;
			_loadingOverlayFactory = loadingOverlayFactory;
        }

		/// <summary>
		/// The configure callback copies GameId, IsRestore, Canvas and ViewContext from this
		/// component onto the new controller. A restored bonus therefore reopens in the same game
		/// with its restore flag set.
		/// </summary>
		protected override Task<global::Core.OperationResult<double>> CreateShowTask() {
			return this
				.CreateAndAddController<BonusGame1007Controller, double>( _controllerContext, _loadingOverlayFactory,
					c => {
						c.GameId = GameId;
						c.IsRestored = IsRestore;
						c.SetCanvas( Canvas );
						c.SetViewContext( ViewContext );
					} );
		}
	}

	class ReigningDiamondsComponents : DefaultSlotComponents {
		public ReigningDiamondsComponents( ComponentFactory controllerContext ) : base( controllerContext ) { }

		/// <summary>
		/// Each Replace swaps a default component type for the one named second. Two of these come
		/// from Game1004, so changes to those Game1004 types also affect this game.
		/// </summary>
		protected override void Configure() {
            Replace<ReelEngineComponent, ClassicReelEngineComponent>();
			Replace<IconModelComponent, ClassicIconModelComponent>();
			Replace<ActionPlanBuilderComponent, ClassicActionPlanBuilderComponent>();
			Replace<ReelConfigComponent, SOLMETOR.Slots.Game1004.HeistReelConfigComponent>();
			Replace<IconRenderObjectComponent, ClassicIconRenderObjectComponent>();
			Replace<GameStateMachineComponent, ClassicGameStateMachineComponent>();
			Replace<IconEnumeratorComponent, ClassicIconEnumeratorComponent>();
            Replace<ClassicBottomPanelComponent, SOLMETOR.Areas.MachineScreen.Slots.Game1004.HeistBottomPanelComponent>();
			Replace<ReelSoundModelComponent, ReigningDiamondsSoundModelComponent>();
            Replace<StartBonusGameComponent, ReigningDiamondsStartBonusGameComponent>();
            Append<ReelsEffectComponent>();
        }
    }

	class ReigningDiamondsSoundModelComponent : ReelSoundModelComponent {
        protected override SoundPlayerSceneObject[] GetAnticipatorSounds(SceneObject soundScene)
        {
            // StreamingSceneObject lookups fill a SoundPlayerSceneObject array. There is no
            // fallback to the base sounds: whatever each lookup returns goes into the array.
            return new SoundPlayerSceneObject[]
            {
                GameEnvironment.RootScene.FindById<StreamingSceneObject>("Bonushit1"),
                GameEnvironment.RootScene.FindById<StreamingSceneObject>("Bonushit2"),
                GameEnvironment.RootScene.FindById<StreamingSceneObject>("BonusIntro")
            };
        }
	}
}
