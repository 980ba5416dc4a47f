/*
 * Adapts GooglePlayBillingService to the IPurchaseService contract for in-app items. Initialize
 * starts the billing service's initialization once and lets every caller await that same task.
 * Purchase turns the billing response, or the exception it throws, into a GooglePlayPurchase with
 * a status and an error. Fulfill consumes a purchase by its token and reports the outcome to the
 * purchase observer. The extra provider turns the caller's data into the developer payload sent
 * with each purchase.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using InAppPurchases.Android.Common;
using InAppPurchases.GooglePlay.Model;

namespace InAppPurchases.GooglePlay
{
    public class GooglePlayPurchaseService<TExtra> : IPurchaseService<GooglePlayPurchase, TExtra>
        where TExtra : class, new()
    {
        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger(nameof(GooglePlayPurchaseService<TExtra>));

        private readonly GooglePlayBillingService _billingService;
        private readonly IGooglePlayExtraProvider<TExtra> _googlePlayExtraProvider;
        private readonly IGooglePlayPurchaseObserver _purchaseObserver;
        /// <summary>
        /// Shared initialization task, created lazily. Because a faulted task stays cached, each
        /// later Initialize call awaits the same fault again and returns false.
        /// </summary>
        private Task<Tuple<ServiceBindState, BillingServiceCapabilities>> _initializationTask;

        public GooglePlayPurchaseService(GooglePlayBillingService billingService,
            IGooglePlayExtraProvider<TExtra> googlePlayExtraProvider, IGooglePlayPurchaseObserver purchaseObserver)
        {
            _billingService = billingService;
            _googlePlayExtraProvider = googlePlayExtraProvider;
            _purchaseObserver = purchaseObserver;
        }

        /// <summary>
        /// Starts with an empty handler, so raising the event never needs a null check.
        /// </summary>
        public event Action<GooglePlayPurchase> PurchaseRestored = data => { };

        public PurchaseType PurchaseType => PurchaseType.NonConsumable;

        public bool CanMakePayments => true;

        public async Task<bool> Initialize()
        {
            // Double-checked creation: the outer check skips the lock once the task exists, and
            // the inner check stops two racing threads from both starting initialization.
            if (_initializationTask == null)
                lock (this)
                {
                    if (_initializationTask == null) _initializationTask = _billingService.Initialize();
                }

            try
            {
                var result = await _initializationTask;
                // Initialization succeeds only when the service is connected and supports in-app
                // items. For example, Connected with only Subscriptions yields false.
                return result.Item1 == ServiceBindState.Connected &&
                       result.Item2.HasFlag(BillingServiceCapabilities.InApps);
            }
            catch (Exception e)
            {
                // A fault from initialization is logged and reported as false instead of being
                // thrown to the caller.
                Log.Error("Billing service initialization failed: ", e);
                return false;
            }
        }

        public async Task<bool> IsUnfulfilled(string productName)
        {
            if (productName == null) throw new ArgumentNullException(nameof(productName));
            // Any in-app purchase found for this product name counts as unfulfilled.
            var purchaseProduct = await _billingService.FindPurchase(productName, ItemType.inapp);
            if (purchaseProduct != null) Log.Warn($"Already purchased. {purchaseProduct}");
            return purchaseProduct != null;
        }

        public async Task<IList<GooglePlayPurchase>> GetPurchases(bool recovery)
        {
            // The recovery flag is passed to the billing service. Every returned record is mapped
            // as Succeeded, whatever its PurchaseState field holds.
            var purchases = await _billingService.GetPurchases(ItemType.inapp, recovery);
            var products = new GooglePlayPurchase[purchases.Count];
            for (var i = 0; i < purchases.Count; i++)
            {
                var purchase = purchases[i];
                products[i] = new GooglePlayPurchase
                {
                    ProductName = purchase.ProductId,
                    PurchaseData = purchase.PurchaseData,
                    PurchaseSignature = purchase.Signature,
                    OrderId = purchase.OrderId,
                    DeveloperPayload = purchase.DeveloperPayload,
                    Status = PurchaseStatus.Succeeded,
                };
            }
            return products;
        }

        public async Task<GooglePlayPurchase> Purchase(string productName, TExtra extra)
        {
            var purchase = new GooglePlayPurchase { ProductName = productName };
            // Without in-app support, the purchase is refused as not allowed and the store is
            // never called.
            if (!_billingService.Capabilities.HasFlag(BillingServiceCapabilities.InApps))
            {
                Log.Error($"Purchase product '{purchase.ProductName}' failed, billing is unavailable.");
                purchase.Status = PurchaseStatus.Failed;
                purchase.Error = PurchaseError.PurchaseNotAllowed;
                return purchase;
            }

            try
            {
                // The caller's extra becomes the developer payload sent with the purchase request.
                var developerPayload = _googlePlayExtraProvider.GetDeveloperPayload(extra);
                var response = await _billingService.PurchaseProduct(purchase.ProductName, ItemType.inapp,
                    developerPayload, true);

                // Keeping the signed JSON and signature lets Fulfill rebuild the PurchaseProduct
                // without a second lookup.
                purchase.PurchaseData = response.PurchaseData;
                purchase.PurchaseSignature = response.Signature;
                purchase.OrderId = response.OrderId;
                purchase.DeveloperPayload = response.DeveloperPayload;
                purchase.Status = PurchaseStatus.Succeeded;
                Log.Debug($"Purchase product '{purchase.ProductName}' completed.");
            }
            catch (PurchaseCanceledException)
            {
                Log.Debug($"Purchase product '{purchase.ProductName}' canceled.");
                purchase.Status = PurchaseStatus.Canceled;
            }
            catch (PurchaseResponseException e)
            {
                Log.Error($"Purchase product '{purchase.ProductName}' failed.", e);
                // Only an intent whose Code extra equals ItemAlreadyOwned maps to
                // ProductAlreadyOwned. The HasExtra check matters because GetResponseCode returns
                // OK when the code is missing.
                if (e.Intent != null && e.Intent.HasExtra(BundleKey.Code) &&
                    e.Intent.GetResponseCode() == BillingResponseCode.ItemAlreadyOwned)
                {
                    purchase.Status = PurchaseStatus.Failed;
                    purchase.Error = PurchaseError.ProductAlreadyOwned;
                    Log.Error($"Purchase product '{purchase.ProductName}' failed, product is already owned.");
                }
                else
                {
                    purchase.Status = PurchaseStatus.Failed;
                    purchase.Error = PurchaseError.PaymentInvalid;
                    purchase.ErrorDescription = e.ToString();
                }
            }
            catch (BillingException e)
            {
                // Any other billing failure, such as a request exception, becomes PaymentInvalid
                // with the exception text attached. Exceptions outside BillingException are not
                // caught and reach the caller.
                Log.Error($"Purchase product '{purchase.ProductName}' failed.", e);
                purchase.Status = PurchaseStatus.Failed;
                purchase.Error = PurchaseError.PaymentInvalid;
                purchase.ErrorDescription = e.ToString();
            }
            return purchase;
        }

        public async Task<bool> Fulfill(GooglePlayPurchase purchase, bool recovery)
        {
            PurchaseProduct purchaseProduct;
            // When both the JSON data and the signature are present, the purchase is parsed
            // locally, and malformed JSON throws from the PurchaseProduct constructor. Otherwise
            // the purchase is looked up by product name.
            if (!string.IsNullOrEmpty(purchase.PurchaseData) && !string.IsNullOrEmpty(purchase.PurchaseSignature))
            {
                purchaseProduct = new PurchaseProduct(ItemType.inapp, purchase.PurchaseData,
                    purchase.PurchaseSignature);
            }
            else
            {
                purchaseProduct = await _billingService.FindPurchase(purchase.ProductName, ItemType.inapp);
                if (purchaseProduct == null)
                {
                    // The observer is told of every outcome, success or failure, with the caller's
                    // recovery flag passed through.
                    _purchaseObserver.OnPurchaseConsumeFailed("Purchase not found", recovery);
                    Log.Warn($"Fulfill product '{purchase.ProductName}' failed, purchase was not found.");
                    return false;
                }
            }

            // Consumption is keyed by the purchase token parsed from the JSON, and any code other
            // than OK counts as a failure.
            var responseCode = await _billingService.ConsumePurchase(purchaseProduct.PurchaseToken);
            if (responseCode == BillingResponseCode.OK)
            {
                _purchaseObserver.OnPurchaseConsumed(recovery);
                return true;
            }

            _purchaseObserver.OnPurchaseConsumeFailed(
                $"Google Play returned an error response (status code: '{responseCode}').", recovery);
            Log.Error($"Fulfill product '{purchaseProduct.ProductId}' failed, responseCode = {responseCode}.");
            return false;
        }
    }
}
