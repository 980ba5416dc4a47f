/*
 * Receives the steps of purchase verification: one callback for a completed update, and two for a
 * status check that is either in process or completed. Each callback gets the payment and the API
 * response. TPurchase must derive from Purchase, and TExtra must be a class with a parameterless
 * constructor.
 */
using InAppPurchases;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Payments.Model;

namespace BRITEVEX.Shared.Payments.Service
{
    public interface IVerifyPurchaseObserver<TPurchase, TExtra>
        where TPurchase : Purchase
        where TExtra : class, new()
    {
        void OnUpdateTransactionCompleted(Payment<TPurchase, TExtra> payment, ApiResponse<TransactionStatusResponse> apiResponse);

        void OnGetTransactionStatusInProcess(Payment<TPurchase, TExtra> payment, ApiResponse<TransactionStatusResponse> apiResponse);

        void OnGetTransactionStatusCompleted(Payment<TPurchase, TExtra> payment, ApiResponse<TransactionStatusResponse> apiResponse);
    }
}
