/*
 * Starts this game's bonus round by creating a BonusGame1056Controller whose result is a double.
 * The controller factory and overlay factory are kept here as well as being passed to the base, so
 * CreateShowTask can reuse them. The setup callback copies the component's game id, restore flag,
 * canvas and view context into the new controller.
 */
using System.Threading.Tasks;

using Core;

using SOLMETOR.Areas.Machine.Components;

using SF.Common.Controllers.Infra;

using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Machines.Networking.API;

using BRITEVEX.Machines;

using VDS.Areas.MachineScreen.Slots.Game1056.Bonus;

namespace VDS.Areas.MachineScreen.Slots.Game1056
{
    class RapidCash2StartBonusGameComponent : StartBonusGameComponent
    {
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _loadingOverlayFactory;

        public RapidCash2StartBonusGameComponent(ControllerFactory controllerContext, UIFactory uiFactory, IOverlayFactory loadingOverlayFactory, IGameApi gameApi, ExecutionStrategies executionStrategies, CommandFactory commandFactory, MachineTable machineTable, MachinesEventAggregator eventAggregator, SF.Common.AppEventAggregator appEventAggregator, BetManager betManager) : base(controllerContext, uiFactory, loadingOverlayFactory, gameApi, executionStrategies, commandFactory, machineTable, eventAggregator, appEventAggregator, betManager)
        {
            _controllerContext = controllerContext;
            _loadingOverlayFactory = loadingOverlayFactory;
        }

        protected override Task<OperationResult<double>> CreateShowTask()
        {
            return this.CreateAndAddController<BonusGame1056Controller, double>(
                _controllerContext,
                _loadingOverlayFactory,
                c =>
                {
                    c.GameId = GameId;
                    c.IsRestored = IsRestore;
                    c.SetCanvas(Canvas);
                    c.SetViewContext(ViewContext);
                });
        }
    }
}
