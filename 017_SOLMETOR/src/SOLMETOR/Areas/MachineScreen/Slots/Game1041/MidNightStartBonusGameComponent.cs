/*
 * Starts game 1041's bonus game by creating a BonusGame1041Controller through the controller
 * factory, with a loading overlay. The controller receives the game id, restore flag, canvas,
 * current spin response and view context before it is shown. The bonus game's double result is
 * returned by the show task, and the completion step finishes at once.
 */
using System.Threading.Tasks;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Slots.Game1041;
using ReelsEngine.BaseGame;
using SF.Common.Controllers.Infra;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;
using VDS.Areas.MachineScreen;
using Core;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1041
{
    // ReSharper disable once InconsistentNaming
    class MidNightStartBonusGameComponent : StartBonusGameComponent
    {
        /// <summary>
        /// The controller factory and overlay factory also go to the base class, and are kept here
        /// because CreateShowTask needs them.
        /// </summary>
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _loadingOverlayFactory;

        public MidNightStartBonusGameComponent(ControllerFactory controllerContext, UIFactory uiFactory, IOverlayFactory loadingOverlayFactory, IGameApi gameApi, ExecutionStrategies executionStrategies, CommandFactory commandFactory, MachineTable machineTable, MachinesEventAggregator eventAggregator, SF.Common.AppEventAggregator appEventAggregator, BetManager betManager) : base(controllerContext, uiFactory, loadingOverlayFactory, gameApi, executionStrategies, commandFactory, machineTable, eventAggregator, appEventAggregator, betManager)
        {
            _controllerContext = controllerContext;
            _loadingOverlayFactory = loadingOverlayFactory;
        }

        protected override Task<OperationResult<double>> CreateShowTask()
        {
            // The callback sets up the new controller before it is added. Its CurrentResponse
            // comes from the state machine's current request, so that request must already hold a
            // response.
            return _controllerContext.CreateAndAddController<BonusGame1041Controller, double>(this, _controllerContext, _loadingOverlayFactory,
                c =>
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
            // Returns an already completed task, and the result passed in is not read here.
            return Task.FromResult(-1);
        }
    }
}
