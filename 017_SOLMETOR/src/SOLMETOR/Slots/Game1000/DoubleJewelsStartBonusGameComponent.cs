/*
 * Runs the game 1000 bonus in a BonusGame1000Controller that returns a double, by overriding how
 * the show task is created. The constructor keeps the controller factory and the loading overlay
 * factory in its own fields for CreateShowTask.
 */
namespace SOLMETOR.Slots.Game1000
{
	using System.Threading.Tasks;
	using Areas.Machine.Components;
	using Core;
	using SF.Common.UI;
	using BRITEVEX.Machines;
	using VDS.Areas.MachineScreen;
	using BRITEVEX.Machines.Networking.API;
	using BRITEVEX.Shared;
	using BRITEVEX.Shared.Common;
	using BRITEVEX.Shared.Common.Views.Overlays;

	class DoubleJewelsStartBonusGameComponent : StartBonusGameComponent
	{
		private readonly ControllerFactory _controllerContext;
		private readonly IOverlayFactory _loadingOverlayFactory;

		public DoubleJewelsStartBonusGameComponent(ControllerFactory controllerContext, UIFactory uiFactory,
			IOverlayFactory loadingOverlayFactory, IGameApi gameApi, ExecutionStrategies executionStrategies,
			CommandFactory commandFactory, MachineTable machineTable, MachinesEventAggregator eventAggregator,
			SF.Common.AppEventAggregator appEventAggregator, BetManager betManager)
			: base(controllerContext, uiFactory, loadingOverlayFactory, gameApi, executionStrategies, commandFactory,
				machineTable, eventAggregator, appEventAggregator, betManager)
		{
			_controllerContext = controllerContext;
			_loadingOverlayFactory = loadingOverlayFactory;
		}

		protected override Task<global::Core.OperationResult<double>> CreateShowTask()
		{
			// Before the controller runs, it gets GameId, the restore flag, the canvas and the
			// view context from the base component; the task completes with its
			// OperationResult<double>.
			return this.CreateAndAddController<BonusGame1000Controller, double>(_controllerContext, _loadingOverlayFactory,
				c =>
				{
					c.GameId = GameId;
					c.IsRestored = IsRestore;
					c.SetCanvas(Canvas);
					c.SetViewContext(ViewContext);
				}, null, null, false);
		}
	}
}
