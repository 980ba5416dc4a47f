/*
 * Starts this game's bonus by having the base helper create and add a BonusGame1018Controller. The
 * show task completes with an OperationResult carrying a double. The controller factory and
 * loading overlay factory are kept in this class's own fields because the override passes them to
 * that helper. Before the controller runs, the callback gives it the game id, restore flag,
 * canvas, view context and the shared sound scene.
 */
using System.Threading.Tasks;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1004;
using SOLMETOR.Slots.Game1018.Bonus;
using global::Core;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Slots.Game1018 {
    internal class ElvisStartBonusGameComponent : StartBonusGameComponent
    {
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _loadingOverlayFactory;

        public ElvisStartBonusGameComponent(ControllerFactory controllerContext, UIFactory uiFactory, IOverlayFactory loadingOverlayFactory, 
            IGameApi gameApi, ExecutionStrategies executionStrategies, CommandFactory commandFactory, MachineTable machineTable, 
            BRITEVEX.Machines.MachinesEventAggregator eventAggregator, AppEventAggregator appEventAggregator, 
            BRITEVEX.Machines.BetManager betManager) : 
            base(controllerContext, uiFactory, loadingOverlayFactory, gameApi, executionStrategies, commandFactory, machineTable, eventAggregator, appEventAggregator, betManager)
        {
            this._controllerContext = controllerContext;
            this._loadingOverlayFactory = loadingOverlayFactory;
        }
        
        protected override Task<OperationResult<double>> CreateShowTask()
        {
            return this.CreateAndAddController<BonusGame1018Controller, double>(this._controllerContext, this._loadingOverlayFactory,
                controller => {
                    controller.GameId = GameId;
                    controller.IsRestored = IsRestore;
                    controller.SetCanvas(Canvas);
                    controller.SetViewContext(ViewContext);
                    // The bonus controller plays its sounds from the same GameEnvironment.Sounds
                    // scene as the reels.
                    controller.Sounds = GameEnvironment.Sounds;
                });
        }
    }
}
