/*
 * Runs Google Play purchase, consume, purchase-query and product-detail flows on top of
 * BillingService, caching results in an Inventory. PurchaseProduct can first look the product up
 * in the inventory and refresh it through GetSkuDetails. It then requests a buy intent, launches
 * its PendingIntent through the IActivity wrapper, and turns the activity result into a
 * PurchaseProduct or a typed exception. GetPurchases pages through owned purchases with
 * continuation tokens, and FindPurchase searches that result. Each step reports to the purchase
 * observer, which BillingService also receives; Initialize and Dispose pass straight through to
 * BillingService.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using InAppPurchases.Android.Common;
using InAppPurchases.GooglePlay.Model;
using XLog;

namespace InAppPurchases.GooglePlay
{
    public class GooglePlayBillingService : IDisposable
    {
        private static readonly Logger Log = LogManager.Default.GetLogger(nameof(GooglePlayBillingService));

        /// <summary>
        /// Passed as the request code when the buy intent is launched for a result.
        /// </summary>
        private const int PurchaseRequestCode = 721073;

        private readonly BillingService               _service;
        /// <summary>
        /// Filled by successful purchases, GetPurchases and GetSkuDetails; PurchaseProduct reads it
        /// so a cached product skips the details request.
        /// </summary>
        private readonly Inventory                    _inventory;
        private readonly IActivity _activity;
        private readonly IGooglePlayPurchaseObserver  _purchaseObserver;

        public GooglePlayBillingService(IActivity activity, IGooglePlayPurchaseObserver purchaseObserver)
        {
            _inventory      = new Inventory();
            _activity       = activity;
            _purchaseObserver = purchaseObserver;
            _service        = new BillingService(activity.Activity, purchaseObserver);
        }

        public ServiceBindState State => _service.State;

        public BillingServiceCapabilities Capabilities => _service.Capabilities;

        public Inventory Inventory => _inventory;

        public async Task<Tuple<ServiceBindState, BillingServiceCapabilities>> Initialize()
        {
            return await _service.Initialize();
        }

        public void Dispose()
        {
            _service.Dispose();
        }

        /// <exception cref="PurchaseCanceledException"></exception>
        /// <exception cref="PurchaseRequestException"></exception>
        /// <exception cref="PurchaseResponseException"></exception>
        public async Task<PurchaseProduct> PurchaseProduct(string sku, ItemType type, string developerPayload = null, bool performSkuCheck = true)
        {
            // With performSkuCheck false, no lookup is done and a buy intent is requested for any
            // SKU string.
            if (performSkuCheck)
            {
                var skuDetail = _inventory.GetSkuDetails(sku);
                if (skuDetail == null)
                {
                    // try to refresh
                    var skus = new List<string>() { sku };
                    // Any SkuDetailRequestException or SkuDetailResponseException from this
                    // refresh propagates unchanged; on success the fetched details are also added
                    // to the inventory.
                    var skuDetails = await GetSkuDetails(skus, type);
                    for (int i = 0; i < skuDetails.Count; i++)
                    {
                        if (skuDetails[i].ProductId == sku)
                        {
                            skuDetail = skuDetails[i];
                            break;
                        }
                    }
                }

                // Still null when neither the cache nor the refresh returned a detail whose
                // ProductId equals sku.
                if (skuDetail == null)
                {
                    throw new PurchaseRequestException($"Can not find product '{sku}'");
                }
            }

            Bundle buyIntentBundle;
            // A failure to get the bundle is reported to the observer and rethrown as
            // PurchaseRequestException, with the original as inner exception.
            try
            {
                buyIntentBundle = await _service.GetBuyIntent(sku, type, developerPayload);
            }
            catch (Exception e)
            {
                _purchaseObserver.OnLaunchStoreViewFailed(e.ToString());
                throw new PurchaseRequestException($"Get buy intent failed for sku '{sku}'", e);
            }

            Log.Debug($"Got buyIntentBundle = {buyIntentBundle.ToDebugString()}.");

            var responseCode = buyIntentBundle.GetResponseCode();
            if (responseCode != BillingResponseCode.OK)
            {
                throw new PurchaseRequestException($"Get buy intent failed for sku '{sku}' with code '{responseCode}'", buyIntentBundle);
            }

            // The as cast yields null when the key is absent or holds another type, and that case
            // is handled next.
            var pendingIntent = buyIntentBundle.GetParcelable(BundleKey.BuyIntent) as PendingIntent;
            if (pendingIntent == null)
            {
                _purchaseObserver.OnLaunchStoreViewFailed($"Missing pending intent for key {BundleKey.BuyIntent}");
                throw new PurchaseRequestException($"Failed to get pending intent for sku '{sku}'", buyIntentBundle);
            }

            Tuple<Result, Intent> result;
            try
            {
                // OnLaunchStoreViewCompleted is handed to the activity wrapper as a callback
                // rather than called here; any exception while launching is reported as a failed
                // launch.
                result = await _activity.StartIntentSenderForResultAsync(pendingIntent.IntentSender, PurchaseRequestCode, new Intent(), 0, 0, 0, 
                    () => _purchaseObserver.OnLaunchStoreViewCompleted(buyIntentBundle.ToDebugString()));
            }
            catch (Exception e)
            {
                _purchaseObserver.OnLaunchStoreViewFailed(e.ToString());
                throw new PurchaseRequestException($"Purchase request failed for sku '{sku}'", e);
            }

            var resultCode = result.Item1;
            var data = result.Item2;
            // Cancellation is checked first, so a canceled result never reaches the response-code
            // check, even if it carries extras.
            if (resultCode == Result.Canceled)
            {
                _purchaseObserver.OnPurchaseCanceled(data?.Extras != null ? data.Extras.ToDebugString() : string.Empty);
                throw new PurchaseCanceledException();
            }
            else if (resultCode == Result.Ok &&
                     data != null &&
                     data.Extras != null &&
                     data.Extras.ContainsKey(BundleKey.Code) &&
                     data.Extras.ContainsKey(BundleKey.InAppPurchaseData) &&
                     data.Extras.ContainsKey(BundleKey.InAppDataSignature))
            {
                // Reached only for Result.Ok with extras holding the response code, the purchase
                // data and its signature; an Ok result missing any of them goes to the generic
                // failure at the end.
                Log.Debug($"Got data.Extras = {data.Extras.ToDebugString()}.");

                // Even with Result.Ok, the extras can carry a non-OK billing code, and that is
                // reported as a failed purchase.
                responseCode = data.Extras.GetResponseCode();
                if (responseCode != BillingResponseCode.OK)
                {
                    _purchaseObserver.OnPurchaseFailed(data.Extras.ToDebugString(), $"Google Play returned an error response (status code: '{responseCode}').");
                    throw new PurchaseResponseException($"Purchase failed for sku '{sku}' with code '{responseCode}'", data, resultCode);
                }

                // The observer is notified before the data is parsed; a parse failure below then
                // surfaces only as PurchaseResponseException.
                _purchaseObserver.OnPurchaseCompleted(data.Extras.ToDebugString());

                var purchaseData = data.Extras.GetString(BundleKey.InAppPurchaseData);
                var purchaseDataSignature = data.Extras.GetString(BundleKey.InAppDataSignature);

                Log.Debug($"Successful purchase. Data: {purchaseData}, Signature: {purchaseDataSignature}, ItemType: {type}");

                try
                {
                    // Building a PurchaseProduct from the data and signature may throw, and the
                    // purchase enters the inventory only if construction succeeds.
                    var purchase = new PurchaseProduct(type, purchaseData, purchaseDataSignature);
                    _inventory.AddPurchase(purchase);
                    return purchase;
                }
                catch (Exception e)
                {
                    throw new PurchaseResponseException($"Failed to parse purchase data for sku '{sku}'.", data, resultCode, e);
                }
            }
            else
            {
                // Covers every result code other than Canceled or Ok, plus Ok results without the
                // required extras; data may be null here.
                throw new PurchaseResponseException($"Purchase failed for sku '{sku}'", data, resultCode);
            }
        }

        /// <exception cref="BillingException"></exception>
        public async Task<BillingResponseCode> ConsumePurchase(string purchaseToken)
        {
            if (string.IsNullOrEmpty(purchaseToken))
            {
                throw new BillingException("purchaseToken is null or empty string.");
            }

            // The raw code is cast straight to BillingResponseCode and a non-OK code does not
            // throw, so callers must inspect the returned value.
            int responseCode = await _service.ConsumePurchase(purchaseToken);
            return (BillingResponseCode)responseCode;
        }

        public async Task<PurchaseProduct> FindPurchase(string productId, ItemType type)
        {
            // With recovery false, this search also refreshes the inventory and raises the
            // GetPurchases observer events; it returns the first purchase whose ProductId matches,
            // or null.
            var purchases = await GetPurchases(type, false);
            for (int i = 0; i < purchases.Count; i++)
            {
                if (purchases[i].ProductId == productId)
                {
                    return purchases[i];
                }
            }

            return null;
        }

        public async Task<IList<PurchaseProduct>> GetPurchases(ItemType type, bool recovery)
        {
            // A null token asks for the first page; each bundle's token, if present, drives the
            // next iteration.
            string continuationToken = null;

            var purchasedItems = new List<PurchaseProduct>();

            do
            {
                Log.Debug($"GetPurchases with continuationToken = '{continuationToken}'.");

                var purchasesBundle = await _service.GetPurchases(type, continuationToken);

                Log.Debug($"Got purchasesBundle = {purchasesBundle.ToDebugString()}.");

                // A page missing any of the four keys, or with a non-OK code, ends the loop via
                // break, but purchases collected from earlier pages are still returned.
                if (!purchasesBundle.ContainsKey(BundleKey.Code) ||
                    !purchasesBundle.ContainsKey(BundleKey.InAppPurchaseItemList) ||
                    !purchasesBundle.ContainsKey(BundleKey.InAppPurchaseDataList) ||
                    !purchasesBundle.ContainsKey(BundleKey.InAppDataSignatureList))
                {
                    _purchaseObserver.OnGetPurchasesFailed($"Response missing required fields. {purchasesBundle.ToDebugString()}", recovery);
                    Log.Error($"GetPurchases failed. Returned Bundle does not contain the required fields.");
                    break;
                }

                var responseCode = purchasesBundle.GetResponseCode(); 
                if (responseCode != BillingResponseCode.OK)
                {
                    _purchaseObserver.OnGetPurchasesFailed($"Response code = {responseCode}", recovery);
                    Log.Error($"GetPurchases failed with code '{responseCode}'.");
                    break;
                }

                _purchaseObserver.OnGetPurchasesCompleted(purchasesBundle.ToDebugString(), recovery);

                try
                {
                    var productIds = purchasesBundle.GetStringList(BundleKey.InAppPurchaseItemList);
                    var dataList = purchasesBundle.GetStringList(BundleKey.InAppPurchaseDataList);
                    var signatureList = purchasesBundle.GetStringList(BundleKey.InAppDataSignatureList);

                    // dataList sets the count; productIds and signatureList are indexed in
                    // parallel, so a shorter list throws for that index and the per-item catch
                    // logs and skips it.
                    for (var i = 0; i < dataList.Count; i++)
                    {
                        try
                        {
                            var data = dataList[i];
                            var signature = signatureList[i];
                            var productId = productIds[i];

                            var purchase = new PurchaseProduct(type, data, signature);

                            // Purchases without a token are left out of both the result and the
                            // inventory.
                            if (string.IsNullOrEmpty(purchase.PurchaseToken))
                            {
                                Log.Warn("BUG: empty/null token! Skipping. Purchased data: " + data);
                                continue;
                            }

                            purchasedItems.Add(purchase);

                            _inventory.AddPurchase(purchase);
                            Log.Debug($"Product '{productId}' is already purchased.");
                        }
                        catch (Exception e)
                        {
                            Log.Error($"Failed to parse purchase data.", e);
                        }
                    }
                }
                catch (Exception e)
                {
                    // An error reading the lists is reported, yet the loop still reads the
                    // continuation token and may fetch further pages.
                    _purchaseObserver.OnGetPurchasesFailed(e.ToString(), recovery);
                    Log.Error("Failed to read purchase data from bundle.", e);
                }

                // E.g. page one returns a non-empty token and page two returns none: the loop runs
                // twice and returns both pages' purchases.
                continuationToken = purchasesBundle.GetString(BundleKey.InAppContinuationToken);
            }
            while (!string.IsNullOrEmpty(continuationToken));

            return purchasedItems;
        }

        /// <exception cref="SkuDetailRequestException"></exception>
        /// <exception cref="SkuDetailResponseException"></exception>
        private async Task<IList<SkuDetail>> GetSkuDetails(IList<string> skus, ItemType type)
        {
            if (skus == null)
            {
                throw new SkuDetailRequestException("SKUs list should not be null.");
            }

            if (skus.Count == 0)
            {
                throw new SkuDetailRequestException("SKUs list should not be empty.");
            }

            // All three checks run before any bundle is built or any call is made; e.g. 21 SKUs
            // throws at once.
            if (skus.Count > 20)
            {
                throw new SkuDetailRequestException("IInAppBillingService only allows a maximum of 20 SKUs at one time. Batch your requests.");
            }

            var skusBundle = new Bundle();
            // The service reads the SKU list from ITEM_ID_LIST and returns one detail string per
            // product under DETAILS_LIST.
            skusBundle.PutStringArrayList("ITEM_ID_LIST", skus);

            Bundle skuDetailsBundle;
            try
            {
                skuDetailsBundle = await _service.GetSkuDetails(skusBundle, type);
            }
            catch (Exception e)
            {
                throw new SkuDetailRequestException("Request failed.", e);
            }

            Log.Debug($"Got skuDetailsBundle = {skuDetailsBundle.ToDebugString()}.");

            const string DetailsListKey = "DETAILS_LIST";
            if (!skuDetailsBundle.ContainsKey(DetailsListKey))
            {
                throw new SkuDetailResponseException($"Key '{DetailsListKey}' is missing in bundle", skuDetailsBundle);
            }

            try
            {
                var detailsList = skuDetailsBundle.GetStringList(DetailsListKey);
                var skuDetailsList = new SkuDetail[detailsList.Count];
                // Each detail is cached as soon as it is parsed, so if a later string fails,
                // earlier details stay in the inventory while the call throws
                // SkuDetailResponseException.
                for (int i = 0; i < detailsList.Count; i++)
                {
                    var skuDetail = new SkuDetail(detailsList[i]);
                    skuDetailsList[i] = skuDetail;

                    _inventory.AddSkuDetails(skuDetail);
                }

                return skuDetailsList;
            }
            catch (Exception e)
            {
                throw new SkuDetailResponseException("Failed to parse sku detail data.", skuDetailsBundle, e);
            }
        }
    }
}
