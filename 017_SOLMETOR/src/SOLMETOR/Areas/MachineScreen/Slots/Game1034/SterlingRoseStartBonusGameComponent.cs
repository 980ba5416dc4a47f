/*
 * Starts this game's bonus by creating a BonusGame1034Controller through the controller factory
 * and the loading overlay, then awaiting its double result. A configuration lambda hands the
 * controller the game id, the restore flag, the canvas, the view context, the sounds and the bonus
 * state's current spin response. CompleteBonusGame is overridden to do no work of its own.
 */
namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
    using System.Threading.Tasks;
    using SOLMETOR.Areas.Machine.Components;
    using SOLMETOR.Areas.MachineScreen.Slots.Game1034.Bonus;
    using global::Core;
    using BRITEVEX.Machines;
    using BRITEVEX.Machines.Networking.API;
    using BRITEVEX.Shared;
    using BRITEVEX.Shared.Common;
    using BRITEVEX.Shared.Common.Views.Overlays;
    using SF.Common;
    using SF.Common.Controllers.Infra;
    using SF.Common.Utils;
    using VDS.Areas.MachineScreen;

    class SterlingRoseStartBonusGameComponent : StartBonusGameComponent
    {
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _loadingOverlayFactory;

        public SterlingRoseStartBonusGameComponent(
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
            : base(controllerContext, uiFactory, loadingOverlayFactory, gameApi, executionStrategies, commandFactory, machineTable, eventAggregator, appEventAggregator, betManager)
        {
            _controllerContext = controllerContext;
            _loadingOverlayFactory = loadingOverlayFactory;
        }

        protected override Task<OperationResult<double>> CreateShowTask()
        {
            return this.CreateAndAddController<BonusGame1034Controller, double>(
                _controllerContext,
                _loadingOverlayFactory,
                c =>
                    {
                        c.GameId = GameId;
                        c.IsRestored = IsRestore;
                        c.SetCanvas(Canvas);
                        c.SetViewContext(ViewContext);
                        c.Sounds = GameEnvironment.Sounds;
                        // The controller reads this response to seed a fresh round and rewrites it
                        // into a free-spins start when the win is positive.
                        c.CurrentResponse = StateMachine.Bonus.CurrentResponse;
                    },
                null,
                null,
                false);
        }

        protected override Task CompleteBonusGame(double result)
        {
            // Task.FromResult gives a task that has already completed, so awaiting it returns at
            // once.
            return Task.FromResult(-1);
        }
    }
}
