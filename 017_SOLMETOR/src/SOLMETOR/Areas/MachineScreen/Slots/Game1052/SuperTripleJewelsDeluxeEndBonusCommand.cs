/*
 * Ends a bonus round for this game. It first resets the sound model's bonus flag. If the injected
 * jackpot component reports a jackpot win, it skips the standard end-of-bonus flow and returns an
 * already completed task. Otherwise it runs the base command with unchanged arguments.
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
using System.Threading;
using System.Threading.Tasks;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1052
{
    internal class SuperTripleJewelsDeluxeEndBonusCommand : EndBonusCommand
    {
        private readonly SuperTripleJewelsDeluxeJackpotComponent _jackpotComponent;

        public SuperTripleJewelsDeluxeEndBonusCommand(MachineTable machineTable, BetManager betManager,
            IDynamicConfig dynamicConfig, CommandFactory commandFactory, IRateUsService rateUsService, ControllerFactory controllerFactory, IOverlayFactory overlayFactory,
            GameSession gameSession, SuperTripleJewelsDeluxeJackpotComponent jackpotComponent)
            : base(machineTable, betManager, dynamicConfig, commandFactory, rateUsService, controllerFactory, overlayFactory, gameSession)
        {
            _jackpotComponent = jackpotComponent;
        }

        public override Task Execute(IViewContext viewContext, CancellationToken cancellationToken,
            GameEnvironment gameEnvironment, SOLMETORReelSoundModel soundModel, ControllerBase controller, double bonusResult, int gameId, string gameName, bool freeSpins = false)
        {
            // The reset happens before the branch, so the flag is cleared on both paths, including
            // the jackpot path where the base command never runs.
            soundModel.ResetBonusFlag();

            // Task.FromResult(0) is already finished, so awaiting callers continue at once and no
            // base bonus-result handling happens.
            return _jackpotComponent.JackpotWon
                ? Task.FromResult(0)
                : base.Execute(viewContext, cancellationToken, gameEnvironment, soundModel,controller, bonusResult, gameId, gameName, freeSpins);
        }
    }
}
