/*
 * Starts this game's bonus round by creating a BonusGame1040Controller through the base's
 * controller-creation helper and configuring it from the component's current state. The
 * constructor replaces the inherited end-bonus command with DiscoDazeEndBonusCommand. It also
 * keeps the controller factory and the loading overlay factory, which CreateShowTask passes to
 * that helper. The task that CreateShowTask returns carries an OperationResult holding a double.
 */
namespace VDS.Areas.MachineScreen.Slots.Game1040
{
    using Autofac;

    using SOLMETOR.Areas.Machine.Components;
    using SOLMETOR.Slots.Core;

    using SF.Common.UI;

    using BRITEVEX.Machines;
    using BRITEVEX.Machines.Networking.API;
    using BRITEVEX.Shared;
    using BRITEVEX.Shared.Common;
    using BRITEVEX.Shared.Common.Views.Overlays;

    using VDS.Areas.MachineScreen.Slots.Game1040.Bonus;

    class DiscoDazeStartBonusGameComponent : StartBonusGameComponent
    {
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _loadingOverlayFactory;

        public DiscoDazeStartBonusGameComponent(ControllerFactory controllerContext,
                                          UIFactory uiFactory,
                                          IOverlayFactory loadingOverlayFactory,
                                          IGameApi gameApi,
                                          ExecutionStrategies executionStrategies,
                                          CommandFactory commandFactory,
                                          MachineTable machineTable,
                                          MachinesEventAggregator eventAggregator,
                                          SF.Common.AppEventAggregator appEventAggregator,
                                          BetManager betManager)
            : base(controllerContext,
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
            // Runs after the base constructor, so this game's end-bonus command replaces whatever
            // the inherited field held.
            _endBonusCommand = commandFactory.Get<DiscoDazeEndBonusCommand>();
            _controllerContext = controllerContext;
            _loadingOverlayFactory = loadingOverlayFactory;
        }

        protected override System.Threading.Tasks.Task<global::Core.OperationResult<double>> CreateShowTask()
        {
            // The callback receives the new controller and gives it this component's game id,
            // restore flag, canvas, view context, sound scene and chosen room.
            return this.CreateAndAddController<BonusGame1040Controller, double>(_controllerContext,
                                                                                _loadingOverlayFactory,
                                                                                controller =>
                                                                                {
                                                                                    controller.GameId = GameId;
                                                                                    controller.IsRestored = IsRestore;
                                                                                    controller.SetCanvas(Canvas);
                                                                                    controller.SetViewContext(ViewContext);
                                                                                    controller.Sounds = GameEnvironment.Sounds;
                                                                                    controller.BonusChoosenRoom = BonusChoosenRoom;
                                                                                    // Progressive jackpot data is read from the current
                                                                                    // bonus response when the controller is configured.
                                                                                    controller.ProgressiveJackpots = StateMachine.Bonus.CurrentResponse.ProgressiveJackpots;
                                                                                });
        }
    }
}
