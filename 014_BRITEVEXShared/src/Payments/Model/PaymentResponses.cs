/*
 * Plain data types for payment-page and transaction-status responses, with the generic T carried
 * through PaymentPage, Option and SkuData into SkuData.data. Apart from two URL getters and an
 * option comparison they hold no logic. The payment verifier interprets TransactionStatusResponse:
 * it reads status, paymentPageTypeId and purchaseSpecificInfo, and during recovery it also reads
 * transactionTicket.
 */
using System;
using System.Collections.Generic;

namespace BRITEVEX.Shared.Payments.Model
{
    /// <summary>
    /// ActualizeBalance reads this class. It writes a new balance only when coinsAdded and
    /// currentBalance are both significant, and it adds coinsAdded to currentBalance only for
    /// BUY_GOLD_COINS pages.
    /// </summary>
    public class PurchaseSpecificInfo
    {
        public double coinsAdded;
        public double multiplier;
        public double currentBalance;
        public int gameId;
        public int gameSubId;
    }

    public class GetPaymentPageResponse<T>
    {
        public int? userTier { get; set; }
        public int paymentPageType { get; set; }
        public PaymentPage<T> paymentPage { get; set; }
        public string paymentPageHash { get; set; }
        public int levelsDifferencePercent { get; set; }
        public int rangeId { get; set; }
    }

    public class PaymentPage<T>
    {
        public int pageId { get; set; }
        public DialogConfiguration dialogConfiguration { get; set; }
        public LocalizedImagesUrls localizedImagesUrls { get; set; }
        public long statusChangeTS { get; set; }
        public string status { get; set; }
        public List<Option<T>> options { get; set; }

        /// <summary>
        /// Returns string.Empty instead of null when either localizedImagesUrls or its
        /// backgroundUrl is missing. GetBuyButtonUrl follows the same rule for buyButtonUrl.
        /// </summary>
        public string GetBackgroundUrl()
        {
            return localizedImagesUrls != null ? localizedImagesUrls.backgroundUrl ?? string.Empty : string.Empty;
        }

        public string GetBuyButtonUrl()
        {
            return localizedImagesUrls != null ? localizedImagesUrls.buyButtonUrl ?? string.Empty : string.Empty;
        }
    }

    public class DialogConfiguration
    {
        public object imageUrl { get; set; }
        public object title { get; set; }
        public object description { get; set; }
    }

    public class LocalizedImagesUrls
    {
        public string buyButtonUrl { get; set; }
        public string tierIconUrl { get; set; }
        public string closeButtonUrl { get; set; }
        public string radioButtonUrl { get; set; }
        public string quickBuyBackgroundUrl { get; set; }
        public string backgroundUrl { get; set; }

        public string size { get; set; }
    }

    public class SkuData<T>
    {
        public int id { get; set; }
        public string name { get; set; }
        public T data { get; set; }
        public string pageType { get; set; }
    }

    public class Option<T>
    {
        public int optionId { get; set; }
        public double discountPercentage { get; set; }
        public int basicCoins { get; set; }
        public int quantity { get; set; }
        public double cost { get; set; }
        public string mobileProductName { get; set; }
        public int srPoints { get; set; }
        public double totalRewards { get; set; }
        public SkuData<T> skuData { get; set; }
        public bool defaultOption { get; set; }

        /// <summary>
        /// An overload taking Option&lt;T&gt;, not an override of object.Equals. It compares every
        /// scalar field and ignores skuData, so options with different SKU payloads can still be
        /// equal. A double field passes only when the difference is below double.Epsilon, the
        /// smallest positive double, so such values must match almost exactly. A null argument
        /// gives false.
        /// </summary>
        public bool Equals(Option<T> o)
        {
            if (o == null) return false;
            return o.optionId == optionId
                && Math.Abs(o.discountPercentage - discountPercentage) < double.Epsilon
                && o.basicCoins == basicCoins
                && o.quantity == quantity
                && Math.Abs(o.cost - cost) < double.Epsilon
                && o.mobileProductName == mobileProductName
                && o.srPoints == srPoints
                && Math.Abs(o.totalRewards - totalRewards) < double.Epsilon
                && o.defaultOption == defaultOption;
        }
    }

    public class GameData
    {
        public int gameId { get; set; }
        public int gameSubId { get; set; }
    }

    public class GetTransactionStatusRequest
    {
        public const string apiVersion = "2.0";
        public string userId;
        public string sessionId;
        public string transactionTicket;
    }

    /// <summary>
    /// status holds a server status word that ProcessTransactionStatus maps to a VerifyStatus.
    /// paymentPageTypeId is cast to PaymentPageType for logging and balance rules. When the payment
    /// is a recovery, a non-empty transactionTicket replaces the payment's TransactionId.
    /// </summary>
    public class TransactionStatusResponse
    {
        public string status;
        public string transactionTicket;
        public string message;
        public int? transactionSourceTypeId;
        public int paymentPageId;
        public int paymentOptionId;
        public int skuId;
        public string userId;
        public double cost;
        public int paymentPageTypeId;
        public PurchaseSpecificInfo purchaseSpecificInfo;
    }
}
