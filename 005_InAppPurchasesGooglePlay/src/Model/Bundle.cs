using Android.Runtime;
using System.Collections.Generic;
using System;
using System.Text;
using Android.OS;
using Android.Content;

namespace InAppPurchases.GooglePlay.Model
{
    /// <summary>
    /// Constants defined by the protocol between the client app and the In-app Billing
    /// service on the Android Market.
    ///
    /// These constants should match those found in the documented protocol between the
    /// Android app and Android Market.
    ///
    /// http://developer.android.com/guide/google/play/billing/billing_reference.html
    /// </summary>
    public static class Billing
    {
        public const int ApiVersion = 3;
    }

    public static class BundleExtensions
    {
        public static BillingResponseCode GetResponseCode(this Bundle bundle)
        {
            // A missing code counts as OK. Integer and Long are both accepted and narrowed to int.
            // Any other type throws.
            var result = bundle.Get(BundleKey.Code);
            if (result == null) return BillingResponseCode.OK;
            if (result is Java.Lang.Integer || result is Java.Lang.Long) return (BillingResponseCode)(int)result;
            throw new Java.Lang.RuntimeException("Unexpected type for bundle response code.");
        }

        public static BillingResponseCode GetResponseCode(this Intent intent)
        {
            // Reads Extras without a null check. Callers test HasExtra first, as Purchase does.
            var result = intent.Extras.Get(BundleKey.Code);
            if (result == null) return BillingResponseCode.OK;
            if (result is Java.Lang.Integer || result is Java.Lang.Long) return (BillingResponseCode)(int)result;
            throw new Java.Lang.RuntimeException("Unexpected type for intent response code.");
        }

        public static IList<string> GetStringList(this Bundle bundle, string key)
        {
            // The value under the key must be a Java ArrayList of strings. The list is copied into
            // a managed array.
            var array = bundle.Get(key).JavaCast<Java.Util.ArrayList>();
            var resultList = new string[array.Size()];
            for (var i = 0; i < array.Size(); i++)
                resultList[i] = (string)array.Get(i);
            return resultList;
        }

        /// <summary>
        /// A bundle holding a=1 and b=x prints "Bundle[{a=1, b=x}]". An empty bundle prints
        /// "Bundle[{}]".
        /// </summary>
        public static string ToDebugString(this Bundle bundle)
        {
            if (bundle == null) return "(null)";
            var sb = new StringBuilder();
            sb.Append("Bundle[{");
            foreach (var key in bundle.KeySet())
                sb.AppendFormat("{0}={1}, ", key, bundle.Get(key));
            // Drops the separator left after the last entry.
            return sb.ToString().TrimEnd(' ', ',') + "}]";
        }
    }

    /// <summary>
    /// Payload to return response data for get purchases request.
    /// </summary>
    public class GetPurchasesResponse : BillingResponse
    {
        private readonly List<PurchaseProduct> _purchasedItems;
        private readonly List<PurchaseProduct> _failedItems;

        /// <summary>
        /// Error form. Both item lists stay null, so check ResponseCode before reading them.
        /// </summary>
        public GetPurchasesResponse(BillingResponseCode responseCode, Exception exception = null) : base(responseCode,
            exception)
        {
        }

        /// <summary>
        /// The success form always sets ResponseCode to OK.
        /// </summary>
        public GetPurchasesResponse(List<PurchaseProduct> purchasedItems, List<PurchaseProduct> failedItems)
            : base(BillingResponseCode.OK)
        {
            _purchasedItems = purchasedItems;
            _failedItems = failedItems;
        }

        public List<PurchaseProduct> PurchasedItems => _purchasedItems;

        public List<PurchaseProduct> FailedItems => _failedItems;
    }

    /// <summary>
    /// Payload to return response data for get sku details request.
    /// </summary>
    public class GetSkuDetailsResponse : BillingResponse
    {
        private readonly List<SkuDetail> _skuDetails;

        public GetSkuDetailsResponse(List<SkuDetail> skuDetails) : base(BillingResponseCode.OK)
        {
            _skuDetails = skuDetails;
        }

        /// <summary>
        /// Error form. SkuDetails stays null.
        /// </summary>
        public GetSkuDetailsResponse(BillingResponseCode responseCode, Exception exception = null) : base(
            responseCode, exception)
        {
        }

        public List<SkuDetail> SkuDetails => _skuDetails;
    }

    /// <summary>
    /// Represents an in-app billing purchase.
    /// </summary>
    public class PurchaseProduct
    {
        public readonly string OrderId;
        public readonly string PackageName;
        public readonly string ProductId;
        public readonly long PurchaseTime;
        public readonly int PurchaseState;
        public readonly string DeveloperPayload;
        public readonly string PurchaseToken;
        public readonly string Signature;
        public readonly ItemType Type;

        /// <summary>
        /// The JSON data for PurchaseProduct.
        /// </summary>
        public readonly string PurchaseData;

        /// <summary>
        /// The signature is not part of the JSON, so it is passed separately. PurchaseData keeps
        /// the raw text for later verification and consumption.
        /// </summary>
        public PurchaseProduct(ItemType type, string jsonPurchase, string signature)
        {
            Type = type;
            PurchaseData = jsonPurchase;
            var dto = Newtonsoft.Json.JsonConvert.DeserializeObject<PurchaseDto>(jsonPurchase);
            // The JSON literal null deserializes to null and is turned into ArgumentException
            // here. Malformed text throws from Newtonsoft itself.
            if (dto == null) throw new ArgumentException("String doesn't contain valid json.", nameof(jsonPurchase));
            OrderId = dto.orderId;
            PackageName = dto.packageName;
            ProductId = dto.productId;
            PurchaseTime = dto.purchaseTime;
            PurchaseToken = dto.purchaseToken;
            PurchaseState = dto.purchaseState;
            DeveloperPayload = dto.developerPayload;
            Signature = signature;
        }

        public override string ToString()
        {
            return $"Purchase (type:{Type}): {PurchaseData}";
        }

        /// <summary>
        /// Field names are the JSON keys Newtonsoft binds to. Renaming one leaves that value at its
        /// default, null or 0.
        /// </summary>
        public class PurchaseDto
        {
            public string orderId;
            public string packageName;
            public string productId;
            public long purchaseTime;
            public string purchaseToken;
            public int purchaseState;
            public string developerPayload;
        }
    }

    /// <summary>
    /// Payload to return response data for purchase request.
    /// </summary>
    public class PurchaseProductResponse : BillingResponse
    {
        private readonly PurchaseProduct _purchase;
        private readonly bool _isCanceled;

        /// <summary>
        /// Defaults describe a successful, not canceled purchase with code OK.
        /// </summary>
        public PurchaseProductResponse(PurchaseProduct purchase, bool isCanceled = false,
            BillingResponseCode responseCode = BillingResponseCode.OK) :
            base(responseCode)
        {
            _purchase = purchase;
            _isCanceled = isCanceled;
        }

        /// <summary>
        /// Error form. Purchase stays null.
        /// </summary>
        public PurchaseProductResponse(BillingResponseCode responseCode, Exception exception = null) : base(
            responseCode, exception)
        {
        }

        public PurchaseProduct Purchase => _purchase;

        public bool IsCanceled => _isCanceled;
    }

    /// <summary>
    /// Represents an item in the product list.
    /// </summary>
    public class SkuDetail
    {
        private readonly string _jsonSkuDetail;

        /// <summary>
        /// The string identifier of an item as specified by you in the application’s product list.
        /// </summary>
        public readonly string ProductId;

        /// <summary>
        /// The purchase type of the item: in-app or subscription or applicationPackage.
        /// </summary>
        public readonly string ItemType;

        /// <summary>
        /// Formatted price of the item, including its currency sign. The price does not include tax.
        /// </summary>
        public readonly string Price;

        /// <summary>
        /// Title of the product.
        /// </summary>
        public readonly string Title;

        /// <summary>
        /// Description of the product.
        /// </summary>
        public readonly string Description;

        /// <summary>
        /// Price in micro-units, where 1,000,000 micro-units equal one unit of the currency.
        /// </summary>
        public readonly long PriceAmountMicros;

        /// <summary>
        /// ISO 4217 currency code for price.
        /// </summary>
        public readonly string PriceCurrencyCode;

        public SkuDetail(string jsonSkuDetail)
        {
            _jsonSkuDetail = jsonSkuDetail;
            var dto = Newtonsoft.Json.JsonConvert.DeserializeObject<SkuDto>(jsonSkuDetail);
            if (dto == null) throw new ArgumentException("String doesn't contain valid json.", nameof(jsonSkuDetail));
            ProductId = dto.productId;
            // This is the raw type string from the JSON, not the ItemType enum.
            ItemType = dto.type;
            Price = dto.price;
            Title = dto.title;
            Description = dto.description;
            // For example, 1990000 micros is 1.99 units of PriceCurrencyCode.
            PriceAmountMicros = dto.price_amount_micros;
            // A missing code becomes an empty string, so callers need no null check.
            PriceCurrencyCode = dto.price_currency_code ?? "";
        }

        public override string ToString()
        {
            return $"SkuDetail: {_jsonSkuDetail}";
        }

        public class SkuDto
        {
            public string productId;
            public string type;
            public string price;
            public string title;
            public string description;
            public long price_amount_micros;
            public string price_currency_code;
        }
    }

    /// <summary>
    /// Response codes returned by IInAppBillingService.
    /// http://developer.android.com/guide/google/play/billing/billing_reference.html#billing-codes
    /// </summary>
    public enum BillingResponseCode
    {
        /// <summary>
        /// Casting an int keeps values not listed here, such as 2. Those print as the bare number.
        /// </summary>
        OK = 0,
        UserCancelled = 1,
        BillingUnavailable = 3,
        ItemUnavailable = 4,
        DeveloperError = 5,
        Error = 6,
        ItemAlreadyOwned = 7,
        ItemNotOwned = 8
    }

    public class BillingResponse
    {
        private readonly BillingResponseCode _responseCode;
        private readonly Exception _exception;

        public BillingResponse(BillingResponseCode responseCode, Exception exception = null)
        {
            _responseCode = responseCode;
            _exception = exception;
        }

        public BillingResponseCode ResponseCode => _responseCode;

        public Exception Exception => _exception;
    }

    /// <summary>
    /// Whether this is an in-app or subscription order.
    ///
    /// (inapp or subs)
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// Lowercase names make ToString() return "inapp" and "subs".
        /// </summary>
        inapp,
        subs
    }

    /// <summary>
    /// Both maps are keyed by ProductId. Adding an item with an existing id replaces the old entry.
    /// Null keys throw ArgumentNullException from ConcurrentDictionary.
    /// </summary>
    public class Inventory
    {
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, SkuDetail> _skuMap;
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, PurchaseProduct> _purchaseMap;

        public Inventory()
        {
            _skuMap = new System.Collections.Concurrent.ConcurrentDictionary<string, SkuDetail>();
            _purchaseMap = new System.Collections.Concurrent.ConcurrentDictionary<string, PurchaseProduct>();
        }

        /// <summary>
        /// Returns a list of all owned products.
        /// </summary>
        /// <returns>The product list.</returns>
        public IList<PurchaseProduct> Purchases
        {
            get
            {
                // Returns a snapshot copy. Changing the list does not change the inventory.
                var result = new List<PurchaseProduct>(_purchaseMap.Count);
                foreach (var kv in _purchaseMap)
                    result.Add(kv.Value);
                return result;
            }
        }

        public IList<SkuDetail> SkuDetails
        {
            get
            {
                var result = new List<SkuDetail>(_skuMap.Count);
                foreach (var kv in _skuMap)
                    result.Add(kv.Value);
                return result;
            }
        }

        /// <summary>
        /// Returns the sku details about a product.
        /// </summary>
        /// <returns>The sku details or null.</returns>
        /// <param name="sku">Sku detail id.</param>
        public SkuDetail GetSkuDetails(string sku)
        {
            return _skuMap.ContainsKey(sku) ? _skuMap[sku] : null;
        }

        /// <summary>
        /// Returns purchase information about a given product.
        /// </summary>
        /// <returns>The purchase information or null.</returns>
        /// <param name="sku">Sku.</param>
        public PurchaseProduct GetPurchase(string sku)
        {
            return _purchaseMap.ContainsKey(sku) ? _purchaseMap[sku] : null;
        }

        /// <summary>
        /// Returns whether this product is owned
        /// </summary>
        /// <returns>true if product is owned</returns>
        /// <param name="sku">Sku.</param>
        public bool HasPurchase(string sku)
        {
            return _purchaseMap.ContainsKey(sku);
        }

        /// <summary>
        /// Returns whether there are details available for the given product.
        /// </summary>
        /// <returns>true if details are available</returns>
        /// <param name="sku">Sku.</param>
        public bool HasSkuDetails(string sku)
        {
            return _skuMap.ContainsKey(sku);
        }

        /// <summary>
        /// Erase a purchase (locally) from the inventory, given its product ID. This just
        /// modifies the Inventory object locally and has no effect on the server! This is
        /// useful when you have an existing Inventory object which you know to be up to date,
        /// and you have just consumed an item successfully, which means that erasing its
        /// purchase data from the Inventory you already have is quicker than querying for
        /// a new Inventory.
        /// </summary>
        /// <param name="sku">Sku.</param>
        public void ErasePurchase(string sku)
        {
            // TryRemove alone would also skip a missing key. The discarded value is not used.
            if (_purchaseMap.ContainsKey(sku))
                _purchaseMap.TryRemove(sku, out var t);
        }

        public void AddSkuDetails(SkuDetail d)
        {
            _skuMap[d.ProductId] = d;
        }

        public void AddPurchase(PurchaseProduct p)
        {
            _purchaseMap[p.ProductId] = p;
        }
    }
}
