/*
 * Runs the piggy bank purchase flow: it refreshes piggy bank data behind an overlay, opens
 * BuyBreakPiggyBankController and waits for the amount it returns, and on a positive amount
 * credits the session balance and refreshes again.
 */
using System.Threading.Tasks;
using SF.Common;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Payments.Controller;
using BRITEVEX.Shared.PiggyBank.Service;

namespace BRITEVEX.Shared
{
    public class BuyBreakPiggyBankCommand : CommandBase
    {
        private readonly ControllerFactory _controllerFactory;
        private readonly IOverlayFactory _overlayFactory;
        private readonly GameSession _gameSession;
        private readonly IPiggyBankService _piggyBankService;

        public BuyBreakPiggyBankCommand(ControllerFactory controllerFactory, IOverlayFactory overlayFactory, GameSession gameSession, IPiggyBankService piggyBankService)
        {
            _controllerFactory = controllerFactory;
            _overlayFactory = overlayFactory;
            _gameSession = gameSession;
            _piggyBankService = piggyBankService;
        }

        /// <summary>
        /// Returns true only when the controller completed with an amount above zero; a cancelled
        /// flow or a zero amount leaves the balance untouched and returns false.
        /// </summary>
        public async Task<bool> Execute(ControllerBase controller, ApplicationState location = ApplicationState.Lobby)
        {
            bool success = false;

            // forcing fetching actual data 
            using (_overlayFactory.Show(controller.ViewContext))
            {
                // The overlay is disposed when the using block ends, including when the refresh
                // throws.
                await _piggyBankService.RefreshPiggyBank();
            }

            var result = await controller.CreateAndAddController<BuyBreakPiggyBankController, double>(
                _controllerFactory, _overlayFactory, c => c.UserLocation = location);

            if (result.IsCompleted && result.Result > 0)
            {
                // For example, a result of 500 adds 500 to the balance before the second refresh.
                _gameSession.Balance += result.Result;

                // refreshing data and view
                using (_overlayFactory.Show(controller.ViewContext))
                {
                    await _piggyBankService.RefreshPiggyBank();
                }

                success = true;
            }

            return success;
        }
    }
}
