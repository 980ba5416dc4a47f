/*
 * Starts the Rockabilly Bucks bonus by creating a 1039 bonus controller that returns a double, and
 * ends it with the game's own end-bonus command. The constructor replaces the base
 * _endBonusCommand with the Rockabilly Bucks command from the command factory. CreateShowTask then
 * hands the new controller the game id, restore flag, canvas, view context, sounds, chosen room
 * and jackpots.
 */
using System.Threading.Tasks;
using Core;
using SF.Common;
using SF.Common.UI;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;
using VDS.Areas.MachineScreen.Slots.Game1039.Bonus;

namespace VDS.Areas.MachineScreen.Slots.Game1039
{
    class RockabillyBucksStartBonusGameComponent : SOLMETOR.Areas.Machine.Components.StartBonusGameComponent
    {
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _loadingOverlayFactory;

        public RockabillyBucksStartBonusGameComponent(ControllerFactory controllerContext, UIFactory uiFactory,
            IOverlayFactory loadingOverlayFactory, IGameApi gameApi, ExecutionStrategies executionStrategies,
            CommandFactory commandFactory, MachineTable machineTable, MachinesEventAggregator eventAggregator,
            AppEventAggregator appEventAggregator, BetManager betManager)
            : base(controllerContext, uiFactory, loadingOverlayFactory, gameApi, executionStrategies, commandFactory,
                machineTable, eventAggregator, appEventAggregator, betManager)
        {
            // Overwrites the base's end-bonus command after the base constructor has run, so the
            // jackpot-aware command is the one used when the bonus ends.
            _endBonusCommand = commandFactory.Get<RockabillyBucksEndBonusCommand>();
            _controllerContext = controllerContext;
            _loadingOverlayFactory = loadingOverlayFactory;
        }

        protected override Task<OperationResult<double>> CreateShowTask()
        {
            return _controllerContext.CreateAndAddController<BonusGame1039Controller, double>(this, _controllerContext,
                _loadingOverlayFactory, c =>
                {
                    c.GameId = GameId;
                    c.IsRestored = IsRestore;
                    c.SetCanvas(Canvas);
                    c.SetViewContext(ViewContext);
                    c.Sounds = GameEnvironment.Sounds;
                    c.BonusChoosenRoom = BonusChoosenRoom;
                    // Read while the controller is being configured, from the bonus state's
                    // current response.
                    c.ProgressiveJackpots = StateMachine.Bonus.CurrentResponse.ProgressiveJackpots;
                });
        }
    }
}
