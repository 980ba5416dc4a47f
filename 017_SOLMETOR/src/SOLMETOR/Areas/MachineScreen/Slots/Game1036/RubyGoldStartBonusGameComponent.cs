/*
 * Starts this game's bonus round. The constructor replaces the base end-bonus command with
 * RubyGoldEndBonusCommand, which skips the standard end flow after a jackpot win. When the base
 * asks for the show task, this component creates and registers a BonusGame1036Controller through
 * the controller factory behind the loading overlay. The controller is configured with the game
 * id, restore flag, canvas, view context, sounds, chosen room and the current bonus response's
 * progressive jackpots.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Infra;
using SOLMETOR.Areas.MachineScreen.Slots.Game1036.bonus;
using Core;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;
using System.Threading.Tasks;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1036
{
    class RubyGoldStartBonusGameComponent : StartBonusGameComponent
    {
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _loadingOverlayFactory;

        public RubyGoldStartBonusGameComponent(
            ControllerFactory controllerContext,
            UIFactory uiFactory,
            IOverlayFactory loadingOverlayFactory,
            IGameApi gameApi,
            ExecutionStrategies executionStrategies,
            CommandFactory commandFactory,
            MachineTable machineTable,
            MachinesEventAggregator eventAggregator,
            AppEventAggregator appEventAggregator,
            BetManager betManager) : base(controllerContext, uiFactory, loadingOverlayFactory, gameApi, executionStrategies, commandFactory, machineTable, eventAggregator, appEventAggregator, betManager)
        {
            // This overwrites the base's _endBonusCommand after the base constructor has run, so
            // the command stored for ending the bonus is this game's version.
            _endBonusCommand = commandFactory.Get<RubyGoldEndBonusCommand>();
            _controllerContext = controllerContext;
            _loadingOverlayFactory = loadingOverlayFactory;
        }

        /// <summary>
        /// The configuration lambda receives the new controller. ProgressiveJackpots is read from
        /// StateMachine.Bonus.CurrentResponse at that moment, so it reflects the response current
        /// when the task is created.
        /// </summary>
        protected override Task<OperationResult<double>> CreateShowTask() => this.CreateAndAddController<BonusGame1036Controller, double>(_controllerContext, _loadingOverlayFactory, c =>
        {
            c.GameId = GameId;
            c.IsRestored = IsRestore;
            c.SetCanvas(Canvas);
            c.SetViewContext(ViewContext);
            c.Sounds = GameEnvironment.Sounds;
            c.BonusChoosenRoom = BonusChoosenRoom;
            c.ProgressiveJackpots = StateMachine.Bonus.CurrentResponse.ProgressiveJackpots;
        });
    }
}
