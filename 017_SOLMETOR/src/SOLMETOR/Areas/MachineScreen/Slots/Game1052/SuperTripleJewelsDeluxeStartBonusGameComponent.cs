/*
 * Starts this game's bonus round by building a BonusGame1052Controller through the shared
 * controller factory and returning its task, whose result carries a double. The constructor
 * replaces the base end-bonus command with SuperTripleJewelsDeluxeEndBonusCommand and keeps the
 * controller and overlay factories that CreateShowTask needs.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1052.Bonus;
using SF.Common.Controllers.Infra;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1052
{
    internal class SuperTripleJewelsDeluxeStartBonusGameComponent : StartBonusGameComponent
    {
        /// <summary>
        /// Kept for CreateShowTask, which passes the same factory the base constructor received.
        /// </summary>
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _loadingOverlayFactory;
        public SuperTripleJewelsDeluxeStartBonusGameComponent(ControllerFactory controllerContext, UIFactory uiFactory,
            IOverlayFactory loadingOverlayFactory, IGameApi gameApi, ExecutionStrategies executionStrategies, CommandFactory commandFactory,
            MachineTable machineTable, MachinesEventAggregator eventAggregator, SF.Common.AppEventAggregator appEventAggregator, BetManager betManager)
            : base(controllerContext, uiFactory, loadingOverlayFactory, gameApi, executionStrategies, commandFactory, machineTable, eventAggregator, appEventAggregator, betManager)
        {
            // Assigned after the base constructor has run, so this command is the one the
            // component keeps.
            _endBonusCommand = commandFactory.Get<SuperTripleJewelsDeluxeEndBonusCommand>();
            _controllerContext = controllerContext;
            _loadingOverlayFactory = loadingOverlayFactory;
        }

        protected override System.Threading.Tasks.Task<global::Core.OperationResult<double>> CreateShowTask()
        {
            // The configuration callback copies the game id, the restore flag, the canvas, the
            // view context and the base component's chosen bonus room onto the new controller
            // before it is shown.
            return this.CreateAndAddController<BonusGame1052Controller, double>(_controllerContext, _loadingOverlayFactory, c =>
                                                                                                   {
                                                                                                       c.GameId = GameId;
                                                                                                       c.IsRestored = IsRestore;
                                                                                                       c.SetCanvas(Canvas);
                                                                                                       c.SetViewContext(ViewContext);

                                                                                                       c.BonusChoosenRoom = base.BonusChoosenRoom;
                                                                                                   }, null, null, false);
        }
    }
}
