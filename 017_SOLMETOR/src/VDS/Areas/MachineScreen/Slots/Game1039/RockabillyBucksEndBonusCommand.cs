/*
 * End-of-bonus command for Rockabilly Bucks that skips the standard end-bonus flow when a jackpot
 * was won during the bonus. The game's start-bonus component fetches this command from the command
 * factory, and the command reads JackpotWon from the injected jackpot component.
 */
using System.Threading;
using System.Threading.Tasks;
using ReelsEngine.BaseGame;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.RateUs;

namespace VDS.Areas.MachineScreen.Slots.Game1039
{
    class RockabillyBucksEndBonusCommand : SOLMETOR.Areas.MachineScreen.Bonus.EndBonusCommand
    {
        private readonly RockabillyBucksJackpotComponent _jackpotComponent;

        public RockabillyBucksEndBonusCommand(MachineTable machineTable, 
            BetManager betManager, 
            DynamicConfig.IDynamicConfig dynamicConfig, 
            CommandFactory commandFactory, 
            IRateUsService rateUsService, 
            ControllerFactory controllerFactory,
            IOverlayFactory overlayFactory, 
            GameSession gameSession,
            RockabillyBucksJackpotComponent jackpotComponent)
            : base(machineTable, betManager, dynamicConfig, commandFactory, rateUsService, controllerFactory, overlayFactory, gameSession)
        {
            _jackpotComponent = jackpotComponent;
        }

        public override Task Execute(
            IViewContext viewContext, CancellationToken cancellationToken,
            SOLMETOR.Areas.Machine.Components.Infra.GameEnvironment gameEnvironment,
            SOLMETOR.Areas.Machine.Components.SOLMETORReelSoundModel soundModel,
            ControllerBase controller, double bonusResult, int gameId,
            string gameName, bool freeSpins = false)
        {
            // The sound model's bonus flag is reset before the branch, so it is cleared whether or
            // not the base flow runs.
            soundModel.ResetBonusFlag();
            if (_jackpotComponent.JackpotWon)
            {
                // Returns an already completed task. When JackpotWon is true, nothing from the
                // base Execute runs, so none of its end-bonus handling happens for this call.
                return Task.FromResult(0);
            }
            return base.Execute(viewContext, cancellationToken, gameEnvironment, 
                soundModel, controller, bonusResult, gameId, gameName, freeSpins);
        }
    }
}
