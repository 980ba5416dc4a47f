/*
 * Binds to the Google Play in-app billing service and forwards each billing call to it with the
 * app's package name and API version 3. Initialize starts the bind through a typed
 * ServiceConnection, then checks whether "inapp" and "subs" items are supported to build a set of
 * capability flags. It reports start, failure and completion to the purchase observer. Every other
 * public method awaits the same connection for its service object before calling it, so they reuse
 * the connection that Initialize binds. Dispose unbinds only if a bind was attempted.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Com.Android.Vending.Billing;
using InAppPurchases.Android.Common;
using InAppPurchases.GooglePlay.Model;
using XLog;

namespace InAppPurchases.GooglePlay
{
    public class BillingService : IDisposable
    {
        private static readonly Logger Log = LogManager.Default.GetLogger(nameof(BillingService));

        /// <summary>
        /// Sent as the API version argument in every service call below.
        /// </summary>
        public const int ApiVersion = 3;

        public const string IntentAction = "com.android.vending.billing.InAppBillingService.BIND";

        public const string IntentPackage = "com.android.vending";

        private readonly string _packageName;
        private readonly Context _context;
        private readonly IGooglePlayPurchaseObserver _purchaseObserver;
        /// <summary>
        /// Built with IInAppBillingServiceStub.AsInterface, which converts the bound service into
        /// IInAppBillingService; Initialize binds it and every call awaits it.
        /// </summary>
        private readonly ServiceConnection<IInAppBillingService> _connection;
        /// <summary>
        /// Reset to None at the start of each Initialize, then given one flag per supported item
        /// type.
        /// </summary>
        private BillingServiceCapabilities _capabilities;

        /// <summary>
        /// Set only after BindService returns without throwing, so Dispose unbinds only a
        /// connection that was actually requested.
        /// </summary>
        private bool _bindServiceCalled;
        private bool _disposed;

        public BillingService(Context context, IGooglePlayPurchaseObserver purchaseObserver)
        {
            _packageName    = context.ApplicationContext.PackageName;
            _context        = context;
            _purchaseObserver = purchaseObserver;
            _connection     = new ServiceConnection<IInAppBillingService>(IInAppBillingServiceStub.AsInterface);
        }

        public ServiceBindState State => _connection.State;

        public BillingServiceCapabilities Capabilities => _capabilities;

        public void Dispose()
        {
            // Repeated Dispose calls return here, so UnbindService runs at most once.
            if (_disposed)
                return;
            _disposed = true;

            if (_bindServiceCalled)
            {
                // Unbind failures are logged and swallowed, so Dispose does not throw from here.
                try
                {
                    _context.UnbindService(_connection);
                }
                catch (Exception e)
                {
                    Log.Error($"Failed to unbind service for intent with action = {IntentAction} and package = {IntentPackage}.", e);
                }
            }
        }

        public async Task<Tuple<ServiceBindState, BillingServiceCapabilities>> Initialize()
        {
            Log.Debug("BillingService: initialization...");

            _capabilities = BillingServiceCapabilities.None;
            _purchaseObserver.OnInitStarted();

            try
            {
                _context.BindService<IInAppBillingService>(IntentAction, IntentPackage, Bind.AutoCreate,  _connection);
                _bindServiceCalled = true;

                // Any exception from binding or from waiting for the service lands in the catch
                // blocks below rather than escaping Initialize.
                var service = await _connection.GetService();

                Log.Debug("IInAppBillingService bound successfully.");

                int responseCode = service.IsBillingSupported(ApiVersion, _packageName, ItemType.inapp.ToString());
                // Each item type is checked on its own, so the result can hold either flag, both
                // or neither; e.g. inapp OK and subs returning an error yields InApps only.
                if (responseCode == (int)BillingResponseCode.OK)
                {
                    _capabilities |= BillingServiceCapabilities.InApps;
                }
                else
                {
                    Log.Error($"Billing is not supported for type 'inapp'. ErrorCode = {responseCode} ({(BillingResponseCode)responseCode}).");
                }

                responseCode = service.IsBillingSupported(ApiVersion, _packageName, ItemType.subs.ToString());
                if (responseCode == (int)BillingResponseCode.OK)
                {
                    _capabilities |= BillingServiceCapabilities.Subscriptions;
                }
                else
                {
                    Log.Warn($"Billing is not supported for type 'subs'. ErrorCode = {responseCode} ({(BillingResponseCode)responseCode}).");
                }
            }
            catch (ServiceBindException e)
            {
                // Both catch paths keep whatever capabilities were set before the failure and tell
                // the observer that init failed.
                Log.Error($"Failed to bind service for intent with action = {IntentAction} and package = {IntentPackage}. {e.Message}");
                _purchaseObserver.OnInitFailed();
            }
            catch (Exception e)
            {
                Log.Error($"Failed to bind service for intent with action = {IntentAction} and package = {IntentPackage}.", e);
                _purchaseObserver.OnInitFailed();
            }

            // Runs on the success and failure paths alike, so after a failure the observer gets
            // OnInitFailed and then OnInitCompleted.
            _purchaseObserver.OnInitCompleted();

            // Callers get the connection state alongside the capabilities, whether or not binding
            // succeeded.
            return new Tuple<ServiceBindState, BillingServiceCapabilities>(_connection.State, _capabilities);
        }

        public async Task<int> ConsumePurchase(string purchaseToken)
        {
            var service = await _connection.GetService();

            // Consume runs the service call on a thread-pool thread via Task.Run, as GetSkuDetails
            // does; the other calls invoke the service directly after the await.
            return await Task.Run(() => service.ConsumePurchase(ApiVersion, _packageName, purchaseToken));
        }

        public async Task<Bundle> GetBuyIntent(string sku, ItemType type, string developerPayload = null)
        {
            var service = await _connection.GetService();

            // The ItemType enum name, such as inapp or subs, is sent as the item type string.
            return service.GetBuyIntent(ApiVersion, _packageName, sku, type.ToString(), developerPayload);
        }

        public async Task<Bundle> GetPurchases(ItemType type, string continuationToken)
        {
            var service = await _connection.GetService();

            // GooglePlayBillingService starts with a null token and passes back the token from
            // each returned bundle to get the next page.
            return service.GetPurchases(ApiVersion, _packageName, type.ToString(), continuationToken);
        }

        public async Task<Bundle> GetSkuDetails(Bundle skusBundle, ItemType type)
        {
            var service = await _connection.GetService();

            return await Task.Run(() => service.GetSkuDetails(ApiVersion, _packageName, type.ToString(), skusBundle));
        }

        public async Task<int> IsBillingSupported(ItemType type)
        {
            var service = await _connection.GetService();

            return service.IsBillingSupported(ApiVersion, _packageName, type.ToString());
        }
    }
}
