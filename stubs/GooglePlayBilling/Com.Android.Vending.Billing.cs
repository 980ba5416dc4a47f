// Stand-in for the Play Store's In-app Billing service (AIDL com.android.vending.billing,
// API version 3), which runs in the Play Store app and no registry serves. A plain billing host
// that answers unpaid: a buy ends as cancelled by the user, unless a test's own call to SetPaid
// lets the next buy of that product be paid. Nothing of the program calls SetPaid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Newtonsoft.Json.Linq;

namespace Com.Android.Vending.Billing
{
	public interface IInAppBillingService
	{
		int IsBillingSupported (int apiVersion, string packageName, string type);

		Bundle GetSkuDetails (int apiVersion, string packageName, string type, Bundle skusBundle);

		Bundle GetBuyIntent (int apiVersion, string packageName, string sku, string type, string developerPayload);

		Bundle GetPurchases (int apiVersion, string packageName, string type, string continuationToken);

		int ConsumePurchase (int apiVersion, string packageName, string purchaseToken);
	}

	public abstract class IInAppBillingServiceStub : Java.Lang.Object, IBinder, IInAppBillingService
	{
		/// <summary>
		/// Only a service of this process binds here, so its binder is the service itself; a binder
		/// of another process would need a proxy over transactions, which has no peer here.
		/// </summary>
		public static IInAppBillingService AsInterface (IBinder obj)
		{
			return obj as IInAppBillingService;
		}

		public abstract int IsBillingSupported (int apiVersion, string packageName, string type);

		public abstract Bundle GetSkuDetails (int apiVersion, string packageName, string type, Bundle skusBundle);

		public abstract Bundle GetBuyIntent (int apiVersion, string packageName, string sku, string type, string developerPayload);

		public abstract Bundle GetPurchases (int apiVersion, string packageName, string type, string continuationToken);

		public abstract int ConsumePurchase (int apiVersion, string packageName, string purchaseToken);
	}

	/// <summary>
	/// The Play Store side: every product exists, nothing is paid for. A buy intent opens the purchase
	/// screen, which RunPurchaseScreen plays for the last buy intent handed out.
	/// </summary>
	public class InAppBillingService : IInAppBillingServiceStub
	{
		public const string PackageName = "com.android.vending";

		const int ResultOk = 0;
		const int ResultUserCanceled = 1;
		const int ResultBillingUnavailable = 3;
		const int ResultItemAlreadyOwned = 7;
		const int ResultItemNotOwned = 8;

		readonly object _lock = new object ();
		readonly HashSet<string> _paidProducts = new HashSet<string> ();
		readonly List<OwnedPurchase> _owned = new List<OwnedPurchase> ();
		BuyRequest _pendingBuy;
		int _lastOrder;

		/// <summary>
		/// For tests only: the next buy of the product is paid.
		/// </summary>
		public void SetPaid (string sku)
		{
			lock (_lock)
				_paidProducts.Add (sku);
		}

		public override int IsBillingSupported (int apiVersion, string packageName, string type)
		{
			return apiVersion >= 3 && IsItemType (type) ? ResultOk : ResultBillingUnavailable;
		}

		public override Bundle GetSkuDetails (int apiVersion, string packageName, string type, Bundle skusBundle)
		{
			var result = new Bundle ();
			if (apiVersion < 3 || !IsItemType (type)) {
				result.PutInt ("RESPONSE_CODE", ResultBillingUnavailable);
				return result;
			}
			var skus = skusBundle.Get ("ITEM_ID_LIST") as Java.Util.ArrayList;
			var details = new List<string> ();
			for (var i = 0; skus != null && i < skus.Size (); i++)
				details.Add (new JObject { ["productId"] = skus.Get (i).ToString (), ["type"] = type }.ToString (Newtonsoft.Json.Formatting.None));
			result.PutInt ("RESPONSE_CODE", ResultOk);
			result.PutStringArrayList ("DETAILS_LIST", details);
			return result;
		}

		public override Bundle GetBuyIntent (int apiVersion, string packageName, string sku, string type, string developerPayload)
		{
			var result = new Bundle ();
			lock (_lock) {
				if (apiVersion < 3 || !IsItemType (type)) {
					result.PutInt ("RESPONSE_CODE", ResultBillingUnavailable);
				} else if (_owned.Any (p => p.Sku == sku)) {
					result.PutInt ("RESPONSE_CODE", ResultItemAlreadyOwned);
				} else {
					_pendingBuy = new BuyRequest { PackageName = packageName, Sku = sku, Type = type, DeveloperPayload = developerPayload };
					var screen = new Intent ("com.android.vending.billing.PURCHASE").SetPackage (PackageName);
					result.PutInt ("RESPONSE_CODE", ResultOk);
					result.PutParcelable ("BUY_INTENT", PendingIntent.GetActivity (Application.Context, 0, screen, 0));
				}
			}
			return result;
		}

		/// <summary>
		/// The purchase screen's answer to the last buy intent: cancelled by the user unless the
		/// product was set paid, then Ok with the signed purchase data, and the product is owned
		/// until consumed.
		/// </summary>
		public Tuple<Result, Intent> RunPurchaseScreen ()
		{
			var data = new Intent ();
			lock (_lock) {
				var buy = _pendingBuy;
				_pendingBuy = null;
				if (buy == null || !_paidProducts.Remove (buy.Sku)) {
					data.PutExtra ("RESPONSE_CODE", ResultUserCanceled);
					return Tuple.Create (Result.Canceled, data);
				}
				var purchase = new OwnedPurchase {
					Sku = buy.Sku,
					Type = buy.Type,
					Token = Guid.NewGuid ().ToString ("N"),
				};
				purchase.Data = new JObject {
					["orderId"] = $"GPA.0000-0000-0000-{++_lastOrder:D5}",
					["packageName"] = buy.PackageName,
					["productId"] = buy.Sku,
					["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds (),
					["purchaseState"] = 0,
					["developerPayload"] = buy.DeveloperPayload,
					["purchaseToken"] = purchase.Token,
				}.ToString (Newtonsoft.Json.Formatting.None);
				purchase.Signature = Sign (purchase.Data);
				_owned.Add (purchase);
				data.PutExtra ("RESPONSE_CODE", ResultOk);
				data.PutExtra ("INAPP_PURCHASE_DATA", purchase.Data);
				data.PutExtra ("INAPP_DATA_SIGNATURE", purchase.Signature);
				return Tuple.Create (Result.Ok, data);
			}
		}

		/// <summary>
		/// All owned purchases of the type fit in one page, so no continuation token is returned.
		/// </summary>
		public override Bundle GetPurchases (int apiVersion, string packageName, string type, string continuationToken)
		{
			var result = new Bundle ();
			if (apiVersion < 3 || !IsItemType (type)) {
				result.PutInt ("RESPONSE_CODE", ResultBillingUnavailable);
				return result;
			}
			List<OwnedPurchase> owned;
			lock (_lock)
				owned = _owned.Where (p => p.Type == type).ToList ();
			result.PutInt ("RESPONSE_CODE", ResultOk);
			result.PutStringArrayList ("INAPP_PURCHASE_ITEM_LIST", owned.Select (p => p.Sku).ToList ());
			result.PutStringArrayList ("INAPP_PURCHASE_DATA_LIST", owned.Select (p => p.Data).ToList ());
			result.PutStringArrayList ("INAPP_DATA_SIGNATURE_LIST", owned.Select (p => p.Signature).ToList ());
			return result;
		}

		public override int ConsumePurchase (int apiVersion, string packageName, string purchaseToken)
		{
			if (apiVersion < 3)
				return ResultBillingUnavailable;
			lock (_lock)
				return _owned.RemoveAll (p => p.Token == purchaseToken) > 0 ? ResultOk : ResultItemNotOwned;
		}

		static bool IsItemType (string type)
		{
			return type == "inapp" || type == "subs";
		}

		/// <summary>
		/// Google's signing key is not here: the signature is a digest of the data, which a verifier
		/// holding Google's public key refuses.
		/// </summary>
		static string Sign (string data)
		{
			using (var sha = SHA256.Create ())
				return Convert.ToBase64String (sha.ComputeHash (Encoding.UTF8.GetBytes (data)));
		}

		sealed class BuyRequest
		{
			public string PackageName;
			public string Sku;
			public string Type;
			public string DeveloperPayload;
		}

		sealed class OwnedPurchase
		{
			public string Sku;
			public string Type;
			public string Token;
			public string Data;
			public string Signature;
		}
	}
}
