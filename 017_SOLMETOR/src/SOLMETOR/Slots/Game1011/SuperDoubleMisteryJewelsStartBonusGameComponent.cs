/*
 * Starts this slot's bonus game, choosing the controller from BonusChoosenRoom. It passes all
 * dependencies to StartBonusGameComponent and keeps the controller factory and loading-overlay
 * factory for CreateAndAddController. Whichever controller is chosen receives the game id, restore
 * flag, canvas and view context from this component.
 */
namespace SOLMETOR.Slots.Game1011
{
    using System.Threading.Tasks;
    using Areas.Machine.Components;
    using global::Core;
    using SF.Common.Controllers.Infra;
    using BRITEVEX.Machines;
    using BRITEVEX.Machines.Networking.API;
    using BRITEVEX.Shared;
    using BRITEVEX.Shared.Common;
    using BRITEVEX.Shared.Common.Views.Overlays;
    using VDS.Areas.MachineScreen;

    internal class SuperDoubleMisteryJewelsStartBonusGameComponent : StartBonusGameComponent
    {
        #region Fields

        /// <summary>
        /// The component's own reference to the factory given to the base; CreateShowTask uses it
        /// for both room cases.
        /// </summary>
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _loadingOverlayFactory;

        #endregion
        #region Constructors

        public SuperDoubleMisteryJewelsStartBonusGameComponent(ControllerFactory controllerContext, UIFactory uiFactory, IOverlayFactory loadingOverlayFactory, IGameApi gameApi, ExecutionStrategies executionStrategies, CommandFactory commandFactory, MachineTable machineTable, MachinesEventAggregator eventAggregator, SF.Common.AppEventAggregator appEventAggregator, BetManager betManager)
            : base(controllerContext, uiFactory, loadingOverlayFactory, gameApi, executionStrategies, commandFactory, machineTable, eventAggregator, appEventAggregator, betManager)
        {
            _controllerContext = controllerContext;
            _loadingOverlayFactory = loadingOverlayFactory;
        }

        #endregion
        #region Overrides

        /// <summary>
        /// Room 7 creates BonusGame1011WheelController and room 8 creates
        /// BonusGame1011GemsController. Any other room value matches no case, so task keeps its
        /// initial null and null is returned.
        /// </summary>
        protected override Task<OperationResult<double>> CreateShowTask()
        {
            Task<OperationResult<double>> task = null;
            switch (BonusChoosenRoom)
            {
                // Both cases configure the controller the same way and differ only in controller
                // type. A new room therefore needs its own case with the same four assignments.
                case 7:
                    task = this.CreateAndAddController<BonusGame1011WheelController, double>(_controllerContext, _loadingOverlayFactory, c => {
                                                                                                                                 c.GameId = GameId;
                                                                                                                                 c.IsRestored = IsRestore;
                                                                                                                                 c.SetCanvas(Canvas);
                                                                                                                                 c.SetViewContext(ViewContext);
                                                                                                                             });
                    break;
                case 8:
                    task = this.CreateAndAddController<BonusGame1011GemsController, double>(_controllerContext, _loadingOverlayFactory, c => {
                                                                                                                  c.GameId = GameId;
                                                                                                                  c.IsRestored = IsRestore;
                                                                                                                  c.SetCanvas(Canvas);
                                                                                                                  c.SetViewContext(ViewContext);
                                                                                                                });
                    break;
            }
            return task;
        }
        #endregion
	}
}
