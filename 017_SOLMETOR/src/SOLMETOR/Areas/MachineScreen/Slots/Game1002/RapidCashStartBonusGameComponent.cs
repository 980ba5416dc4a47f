/*
 * Starts the Rapid Cash bonus game by changing how the base start-bonus component creates its show
 * task. The task comes from a BonusGame1002Controller created and added through the controller
 * factory. This component's game id, restore flag, canvas and view context are copied onto that
 * controller. The constructor passes every dependency to the base and keeps its own references to
 * the controller factory and the loading overlay factory, because the override needs both.
 */
using Core;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Slots.Game1002;
using SF.Common;
using SF.Common.UI;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using System.Threading.Tasks;
using BRITEVEX.Shared.Common.Views.Overlays;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1002
{
	class RapidCashStartBonusGameComponent : StartBonusGameComponent
	{
		private readonly ControllerFactory _controllerContext;
		private readonly IOverlayFactory _loadingOverlayFactory;


		public RapidCashStartBonusGameComponent(
			ControllerFactory controllerContext,
			UIFactory uiFactory,
			IOverlayFactory loadingOverlayFactory,
			IGameApi gameApi,
			ExecutionStrategies executionStrategies,
			CommandFactory commandFactory,
			VDS.Areas.MachineScreen.MachineTable machineTable,
			MachinesEventAggregator eventAggregator,
			AppEventAggregator appEventAggregator,
			BetManager betManager) :
				base(controllerContext,
				uiFactory,
				loadingOverlayFactory,
				gameApi,
				executionStrategies,
				commandFactory,
				machineTable,
				eventAggregator,
				appEventAggregator,
				betManager)
		{
			_controllerContext = controllerContext;
			_loadingOverlayFactory = loadingOverlayFactory;
		}

		protected override Task<OperationResult<double>> CreateShowTask()
		{
			// The returned task carries the controller's double result wrapped in OperationResult.
			// The lambda configures the new controller with the values GameId, IsRestore, Canvas
			// and ViewContext hold on this component.
			return _controllerContext.CreateAndAddController<BonusGame1002Controller, double>(this, _controllerContext, _loadingOverlayFactory,
																			   c =>
																			   {
																					c.GameId = GameId;
																					c.IsRestored = IsRestore;
																					c.SetCanvas(Canvas);
																					c.SetViewContext(ViewContext);
																			   }
																		);
		}
	}
}
