/*
 * Shows the game 1003 bonus through a BonusGame1003Controller. When the base start-bonus component
 * asks for a show task, this class builds the controller and copies into it the game id, restore
 * flag, canvas, view context and the state machine's current response. It then hands back the
 * controller's double result, and the completion step returns a task that has already finished.
 */
using System.Threading.Tasks;
using SOLMETOR.Areas.Machine.Components;
using Core;
using ReelsEngine.BaseGame.StateMachine.States;
using VDS.Areas.MachineScreen;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;

namespace SOLMETOR.Slots.Game1003
{
	class RapidFireStartBonusGameComponent : StartBonusGameComponent
	{
		private readonly ControllerFactory _controllerContext;
		private readonly IOverlayFactory _loadingOverlayFactory;

		public RapidFireStartBonusGameComponent(ControllerFactory controllerContext, UIFactory uiFactory, IOverlayFactory loadingOverlayFactory, IGameApi gameApi, ExecutionStrategies executionStrategies, CommandFactory commandFactory, MachineTable machineTable, MachinesEventAggregator eventAggregator, AppEventAggregator appEventAggregator, BetManager betManager)
			: base(controllerContext, uiFactory, loadingOverlayFactory, gameApi, executionStrategies, commandFactory, machineTable, eventAggregator, appEventAggregator, betManager)
		{
			_controllerContext = controllerContext;
			_loadingOverlayFactory = loadingOverlayFactory;
		}

		protected override Task<OperationResult<double>> CreateShowTask()
		{
			// The setup lambda runs on the new controller and reads CurrentResponse at that
			// moment, so the controller sees whichever response is current when the show task is
			// created.
			return this.CreateAndAddController<BonusGame1003Controller, double>(_controllerContext, _loadingOverlayFactory,  c =>
			{
				c.GameId = GameId;
				c.IsRestored = IsRestore;
				c.SetCanvas(Canvas);
				c.CurrentResponse = StateMachine.MakeRequest.CurrentResponse;
				c.SetViewContext(ViewContext);
			});

		}

		protected override Task CompleteBonusGame(double result)
		{
			// The task has already finished, so nothing else is awaited after the bonus result in
			// this game.
			return Task.FromResult(-1);
		}
	}
}
