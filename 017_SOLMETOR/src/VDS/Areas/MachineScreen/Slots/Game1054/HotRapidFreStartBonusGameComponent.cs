namespace VDS.Areas.MachineScreen.Slots.Game1054
{
	using System.Threading.Tasks;
	using SOLMETOR.Areas.Machine;
	using SOLMETOR.Areas.Machine.Components;
	using SOLMETOR.Areas.MachineScreen.Slots.Game1054.Bonus;
	using SOLMETOR.Slots.Core;
	using SOLMETOR.Slots.Game1003;
	using ReelsEngine;
	using ReelsEngine.BaseGame.StateMachine.States;
	using SF.Common;
	using SF.Common.Controllers.Infra;
	using BRITEVEX.Machines;
	using BRITEVEX.Machines.Networking;
	using BRITEVEX.Machines.Networking.API;
	using BRITEVEX.Machines.Networking.Model;
	using BRITEVEX.Shared;
	using BRITEVEX.Shared.Common;
	using BRITEVEX.Shared.Common.Views.Overlays;

	/// <summary>
	/// Start bonus game step
	/// </summary>
	internal class HotRapidFreStartBonusGameComponent : StartBonusGameComponent
	{
		#region Fields

		/// <summary>
		/// The controller context
		/// </summary>
		private readonly ControllerFactory _controllerContext;

		/// <summary>
		/// The overlay factory
		/// </summary>
		private readonly IOverlayFactory _loadingOverlayFactory;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="HotRapidFreStartBonusGameComponent" /> class.
		/// </summary>
		/// <param name="controllerContext">The controller context.</param>
		/// <param name="uiFactory">The UI factory.</param>
		/// <param name="loadingOverlayFactory">The loading overlay factory.</param>
		/// <param name="gameApi">The game API.</param>
		/// <param name="executionStrategies">The execution strategies.</param>
		/// <param name="commandFactory">The command execution factory</param>
		/// <param name="machineTable">The machine table.</param>
		/// <param name="eventAggregator">The event aggregator.</param>
		/// <param name="appEventAggregator">Application event aggregator.</param>
		/// <param name="betManager">The bet manager</param>
		public HotRapidFreStartBonusGameComponent(
			ControllerFactory controllerContext,
			UIFactory uiFactory,
			IOverlayFactory loadingOverlayFactory,
			IGameApi gameApi,
			ExecutionStrategies executionStrategies,
			CommandFactory commandFactory,
			MachineTable machineTable,
			MachinesEventAggregator eventAggregator,
			AppEventAggregator appEventAggregator,
            BetManager betManager)

			: base(
				controllerContext,
				uiFactory,
				loadingOverlayFactory,
				gameApi,
				executionStrategies,
				commandFactory,
				machineTable,
				eventAggregator,
				appEventAggregator,
                betManager
				)
		{
			_controllerContext = controllerContext;
			_loadingOverlayFactory = loadingOverlayFactory;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates the show task.
		/// </summary>
		protected override Task<global::Core.OperationResult<double>> CreateShowTask()
		{
			// The controller is set up with the component's game id, restore flag, canvas and view
			// context before it is shown.
			return this.CreateAndAddController<BonusGame1054Controller, double>(
				_controllerContext,
				_loadingOverlayFactory,
				c =>
				{
					c.GameId = GameId;
					c.IsRestored = IsRestore;

					c.SetCanvas(Canvas);
					c.SetViewContext(ViewContext);
					// Assumes the state machine's request state is a ResponseState of
					// SpinResponseEx; otherwise the cast throws.
					c.CurrentResponse = ((ResponseState<SpinResponseEx>)StateMachine.MakeRequest).CurrentResponse;
					c.BonusChoosenRoom = BonusChoosenRoom;
				});
		}

		#endregion
	}
}
