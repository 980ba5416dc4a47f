/*
 * Calls the piggy bank server API and turns failures into null results, so callers check for null
 * instead of catching. GetPiggyBank returns null through the recoverable-exception strategy. The
 * payment token call logs an AppException and returns null. MarkPiggyBankPopupShown layers an
 * offline retry that shows a popup (and observes the stop token) with the same
 * null-on-recoverable-exception handling.
 */
using System.Threading;
using System.Threading.Tasks;
using Core;
using SF.Common.UI;
using Core.Utils;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.PiggyBank;
using BRITEVEX.Shared.Common;
using XLog;

namespace BRITEVEX.Shared.PiggyBank.Service
{
    public class PiggyBankServiceApiWrapper
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("PiggyBankServiceApiWrapper", null);

        private readonly IPiggyBankServiceApi _api;
        private readonly ExecutionStrategies _executionStrategies;

        public PiggyBankServiceApiWrapper(IPiggyBankServiceApi api,ExecutionStrategies executionStrategies)
        {
            _api = api;
            _executionStrategies = executionStrategies;
        }
        public async Task<GetPiggyBankResponse> GetPiggyBank()
        {
            // PiggyBankService reads a null result here as a failed fetch and marks the popup as
            // shown.
            return await Exec.AsyncBlock(() => _api.GetPiggyBank())
                .With(func => _executionStrategies.ReturnOnRecoverableException(func, (GetPiggyBankResponse)null))
                .Build();
        }

        public async Task<string> GetPiggyBankPaymentToken()
        {
            try
            {
                var response = await _api.GetPiggyBankPaymentToken();
                return response.token;
            }
            catch (AppException e)
            {
                // Only AppException is caught; other exceptions reach the caller.
                Log.Error("Failed to create piggy bank payment token", e);
                return null;
            }
        }

        public async Task<MarkPiggyBankPopupShownResponse> MarkPiggyBankPopupShown(IViewContext viewContext, CancellationToken stopToken)
        {
            // Both strategies fall back to a null response, and the view context is what the retry
            // uses to show its no-internet popup.
            return await Exec.AsyncBlock(() => _api.MarkPiggyBankPopupShown())
            .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, viewContext, (MarkPiggyBankPopupShownResponse)null, stopToken))
            .With(func => _executionStrategies.ReturnOnRecoverableException(func, (MarkPiggyBankPopupShownResponse)null))
            .Build();
        }
    }
}
