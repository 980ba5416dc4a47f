/*
 * Starts the Wheels of Wu Xing bonus by creating and adding a BonusGame1012Controller through the
 * base component's helper, with a loading overlay, and returns its double result as the show task.
 */
using System.Threading.Tasks;
using Core;
using Evtero.Content;
using Evtero.Scene.V2;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using SOLMETOR.Areas.Machine.Components;
using SF.Common.Controllers.Infra;
using SOLMETOR.Slots.Core;
using VDS.Areas.MachineScreen;
using BRITEVEX.Shared.Common.Views.Overlays;
using SF.Common.UI;

namespace SOLMETOR.Slots.Game1012
{
    internal class WheelsOfWuXingStartBonusGameComponent : StartBonusGameComponent
    {
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _loadingOverlayFactory;

        public WheelsOfWuXingStartBonusGameComponent(
            ControllerFactory controllerContext,
            UIFactory uiFactory,
            IOverlayFactory loadingOverlayFactory,
            IGameApi gameApi,
            ExecutionStrategies executionStrategies,
            CommandFactory commandFactory,
            MachineTable machineTable,
            MachinesEventAggregator eventAggregator,
            SF.Common.AppEventAggregator appEventAggregator,
            BetManager betManager)
            : base(controllerContext, uiFactory, loadingOverlayFactory, gameApi, executionStrategies, commandFactory, machineTable, eventAggregator, appEventAggregator, betManager)
        {
            // Both are kept locally because CreateShowTask passes them to CreateAndAddController.
            _controllerContext = controllerContext;
            _loadingOverlayFactory = loadingOverlayFactory;
        }

        protected override Task<OperationResult<double>> CreateShowTask()
        {
            return this.CreateAndAddController<Bonus.BonusGame1012Controller, double>(
                    _controllerContext,
                    _loadingOverlayFactory,
                    c =>
                    {
                        // The callback copies the game id, restore flag, canvas, view context and
                        // sounds into the controller; OnInitialize and OnStart there use GameId,
                        // IsRestored, Canvas and ViewContext.
                        c.GameId = GameId;
                        c.IsRestored = IsRestore;
                        c.SetCanvas(Canvas);
                        c.SetViewContext(ViewContext);
                        c.Sounds = GameEnvironment.Sounds;

                    }
            );
        }
    }
}
