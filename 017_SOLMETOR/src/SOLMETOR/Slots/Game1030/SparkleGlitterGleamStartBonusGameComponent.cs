/*
 * Starts this slot's bonus game by overriding how StartBonusGameComponent creates its show task.
 * The constructor keeps its own references to the controller factory and the loading overlay
 * factory. CreateShowTask passes both to CreateAndAddController, which builds a
 * BonusGame1030Controller whose task result is a double. The setup callback then copies the game
 * id, restore flag, canvas, view context and the game's sound scene onto the new controller.
 */
using System.Threading.Tasks;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Slots.Game1030.Bonus;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;
using Core;
using Evtero.Actions.Interval;
using Evtero.Actions;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Slots.Game1030
{
    class SparkleGlitterGleamStartBonusGameComponent : StartBonusGameComponent
    {
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _loadingOverlayFactory;

        public SparkleGlitterGleamStartBonusGameComponent(ControllerFactory controllerContext, UIFactory uiFactory, IOverlayFactory loadingOverlayFactory, IGameApi gameApi, ExecutionStrategies executionStrategies, CommandFactory commandFactory, MachineTable machineTable, MachinesEventAggregator eventAggregator, SF.Common.AppEventAggregator appEventAggregator, BetManager betManager)
            : base(controllerContext, uiFactory, loadingOverlayFactory, gameApi, executionStrategies, commandFactory, machineTable, eventAggregator, appEventAggregator, betManager)
        {
            _controllerContext = controllerContext;
            _loadingOverlayFactory = loadingOverlayFactory;
        }

        protected override Task<OperationResult<double>> CreateShowTask()
        {
            return this.CreateAndAddController<BonusGame1030Controller, double>(
                _controllerContext,
                _loadingOverlayFactory,
                controller =>
                {                    controller.GameId = GameId;
                    // The controller's IsRestored flag comes from IsRestore on this component.
                    controller.IsRestored = IsRestore;
                    controller.SetCanvas(Canvas);
                    controller.SetViewContext(ViewContext);
                    controller.Sounds = GameEnvironment.Sounds;
                });
        }
    }
}
