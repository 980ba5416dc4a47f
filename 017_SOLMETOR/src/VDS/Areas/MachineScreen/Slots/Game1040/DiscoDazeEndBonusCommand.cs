/*
 * Ends a bonus round for this game and skips the standard end-of-bonus flow when the jackpot
 * component reports a jackpot win. The sound model's bonus flag is reset in every case. After
 * that, either an already completed task is returned or the base command runs with all arguments
 * unchanged.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Infra;
using SOLMETOR.Areas.MachineScreen.Bonus;
using DynamicConfig;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.RateUs;
using System.Reactive.Linq;
using System.Reactive;
using System.Threading.Tasks;
using System.Threading;

namespace VDS.Areas.MachineScreen.Slots.Game1040
{
    class DiscoDazeEndBonusCommand : EndBonusCommand
    {
        /// <summary>
        /// Jackpot component whose JackpotWon flag is read on each Execute.
        /// </summary>
        private readonly DiscoDazeJackpotComponent _jackpotComponent;

        public DiscoDazeEndBonusCommand(MachineTable machineTable, BetManager betManager, IDynamicConfig dynamicConfig, CommandFactory commandFactory, IRateUsService rateUsService, ControllerFactory controllerFactory, IOverlayFactory overlayFactory, GameSession gameSession, DiscoDazeJackpotComponent jackpotComponent)
            : base(machineTable, betManager, dynamicConfig, commandFactory, rateUsService, controllerFactory, overlayFactory, gameSession)
        {
            _jackpotComponent = jackpotComponent;
        }

        public override Task Execute(IViewContext viewContext, CancellationToken cancellationToken, GameEnvironment gameEnvironment, SOLMETORReelSoundModel soundModel, ControllerBase controller, double bonusResult, int gameId, string gameName, bool freeSpins = false)
        {
            // Reset comes before the jackpot check, so the bonus flag is cleared even when the
            // base flow is skipped.
            soundModel.ResetBonusFlag();
            // On a jackpot win the returned task is already complete and nothing from the base
            // Execute runs, so bonusResult goes unused.
            if (_jackpotComponent.JackpotWon)
                return Task.FromResult(0);
            return base.Execute(viewContext, cancellationToken, gameEnvironment, soundModel, controller, bonusResult, gameId, gameName, freeSpins);
        }
    }
}
