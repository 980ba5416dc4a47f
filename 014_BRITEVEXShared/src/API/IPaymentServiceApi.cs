/*
 * Payment server calls: fetch a payment page typed by T, create a transaction from a page id and
 * an option id, and read, update or cancel a transaction by its id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using System;

namespace BRITEVEX.Shared.API
{
    public interface IPaymentServiceApi
    {
        /// <summary>
        /// withSilentReconnect defaults to true. additionalParams is a list of key-value pairs, so
        /// the same key may appear more than once.
        /// </summary>
        Task<GetPaymentPageResponse<T>> GetPaymentPage<T>(PaymentPageType paymentPageType, ScreenResolutionType screenResolutionType, IList<KeyValuePair<string, string>> additionalParams, bool withSilentReconnect = true);
        Task<UniformResponse<TransactionStatusResponse>> CreateTransaction(int paymentPageId, int paymentOptionId, TransactionSourceType transactionSourceType, IList<KeyValuePair<string, string>> additionalParams);
        Task<ApiResponse<TransactionStatusResponse>> GetTransactionStatus(string transactionId);
        /// <summary>
        /// recoveryFlow and timeout are given on each call. storeSpecificParams is a dictionary, so
        /// each key appears only once.
        /// </summary>
        Task<ApiResponse<TransactionStatusResponse>> UpdateTransaction(string transactionId, IDictionary<string, string> storeSpecificParams, bool recoveryFlow,TimeSpan timeout);
        Task<ApiResponse<TransactionStatusResponse>> CancelTransaction(string transactionId);
    }
}
