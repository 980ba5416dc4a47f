/*
 * Opens the bonus game for this slot as a controller typed to return an OperationResult<double>.
 * The constructor passes every dependency to the StartBonusGameComponent base. It also keeps its
 * own references to the controller factory and the loading-overlay factory, which CreateShowTask
 * later hands to CreateAndAddController. The configuration callback copies this component's game
 * id, restore flag, canvas and view context onto the new controller before the task is returned.
 */
namespace SOLMETOR.Slots.Game1009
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

    internal class SugarScullsStartBonusGameComponent : StartBonusGameComponent
    {
        #region Fields

        /// <summary>
        /// Stored so CreateShowTask can create the bonus controller through the same factory the
        /// base constructor received.
        /// </summary>
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _loadingOverlayFactory;

        #endregion

        #region Constructors

        public SugarScullsStartBonusGameComponent(ControllerFactory controllerContext, UIFactory uiFactory, IOverlayFactory loadingOverlayFactory, IGameApi gameApi, ExecutionStrategies executionStrategies, CommandFactory commandFactory, MachineTable machineTable, MachinesEventAggregator eventAggregator, SF.Common.AppEventAggregator appEventAggregator, BetManager betManager)
            : base(controllerContext, uiFactory, loadingOverlayFactory, gameApi, executionStrategies, commandFactory, machineTable, eventAggregator, appEventAggregator, betManager)
        {
            _controllerContext = controllerContext;
            _loadingOverlayFactory = loadingOverlayFactory;
        }

        #endregion
        #region Overrides

        /// <summary>
        /// Builds a BonusGame1009Controller on each call and returns the task from
        /// CreateAndAddController unchanged.
        /// </summary>
        protected override Task<OperationResult<double>> CreateShowTask()
        {
            // The callback runs on the created controller. It gives the controller this machine's
            // game id, its IsRestore flag as IsRestored, and its canvas and view context.
            return this.CreateAndAddController<BonusGame1009Controller, double>(_controllerContext, _loadingOverlayFactory, c => {
                                                                                                                               c.GameId = GameId;
                                                                                                                               c.IsRestored = IsRestore;
                                                                                                                               c.SetCanvas(Canvas);
                                                                                                                               c.SetViewContext(ViewContext);
                                                                                                                           });
        }

        #endregion
    }
}
