/*
 * Ends this game's bonus round and skips the standard end-of-bonus flow when a jackpot has been
 * won. The command holds the RubyGoldJackpotComponent and reads its JackpotWon flag on each
 * Execute. RubyGoldStartBonusGameComponent gets this command from the command factory and installs
 * it as its end-bonus command.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Infra;

using DynamicConfig;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.RateUs;
using System.Threading;
using System.Threading.Tasks;
using VDS.Areas.MachineScreen;
using SOLMETOR.Areas.MachineScreen.Bonus;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1036
{
    class RubyGoldEndBonusCommand : EndBonusCommand
    {
        /// <summary>
        /// This is the jackpot component whose JackpotWon flag decides which path Execute takes.
        /// </summary>
        private readonly RubyGoldJackpotComponent _jackpotComponent;
        public RubyGoldEndBonusCommand(
            MachineTable machineTable,
            BetManager betManager,
            IDynamicConfig dynamicConfig,
            CommandFactory commandFactory,
            IRateUsService rateUsService,
            ControllerFactory controllerFactory,
            IOverlayFactory overlayFactory,
            RubyGoldJackpotComponent jackpotComponent,
            GameSession gameSession) : base(machineTable, betManager, dynamicConfig, commandFactory, rateUsService, controllerFactory, overlayFactory, gameSession)
        {
            _jackpotComponent = jackpotComponent;
        }

        public override Task Execute(IViewContext viewContext, CancellationToken cancellationToken, GameEnvironment gameEnvironment, SOLMETORReelSoundModel soundModel, ControllerBase controller, double bonusResult, int gameId, string gameName, bool freeSpins = false)
        {
            // The sound model's bonus flag is reset on both paths, before the jackpot check.
            soundModel.ResetBonusFlag();
            if (_jackpotComponent.JackpotWon)
            {
                // This returns an already completed task, so none of the base end-of-bonus steps
                // run and bonusResult is not passed on.
                return Task.FromResult(0);
            }
            return base.Execute(viewContext, cancellationToken, gameEnvironment, soundModel, controller, bonusResult, gameId, gameName, freeSpins);
        }
    }
}
