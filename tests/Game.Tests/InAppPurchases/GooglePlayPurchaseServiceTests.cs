using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Com.Android.Vending.Billing;
using InAppPurchases;
using InAppPurchases.Android.Common;
using InAppPurchases.GooglePlay;
using InAppPurchases.GooglePlay.Model;
using Xunit;

namespace Game.Tests.InAppPurchases
{
    public class GooglePlayPurchaseServiceTests
    {
        private const string Product = "coins_pack_1";

        private readonly Device _device = new Device();
        private readonly GooglePlayBillingService _billing;
        private readonly GooglePlayPurchaseService<Extra> _service;

        public GooglePlayPurchaseServiceTests()
        {
            var observer = new Observer();
            _billing = new GooglePlayBillingService(_device, observer);
            _service = new GooglePlayPurchaseService<Extra>(_billing, new ExtraProvider(), observer);
        }

        [Fact]
        public async Task InitializeBindsThePlayStoreAndReportsBillingSupported()
        {
            Assert.True(await _service.Initialize());
            Assert.Equal(ServiceBindState.Connected, _billing.State);
            Assert.True(_billing.Capabilities.HasFlag(BillingServiceCapabilities.InApps));
        }

        [Fact]
        public async Task WithoutAPlayStoreToBindInitializeFailsAndPurchasesAreNotAllowed()
        {
            _device.HasPlayStore = false;

            Assert.False(await _service.Initialize());
            var purchase = await _service.Purchase(Product, new Extra());

            Assert.Equal(PurchaseStatus.Failed, purchase.Status);
            Assert.Equal(PurchaseError.PurchaseNotAllowed, purchase.Error);
        }

        [Fact]
        public async Task AnUnpaidPurchaseComesBackCanceled()
        {
            await _service.Initialize();

            var purchase = await _service.Purchase(Product, new Extra());

            Assert.Equal(PurchaseStatus.Canceled, purchase.Status);
            Assert.False(purchase.IsValid);
            Assert.False(await _service.IsUnfulfilled(Product));
        }

        [Fact]
        public async Task APaidPurchaseSucceedsAndFulfillConsumesIt()
        {
            await _service.Initialize();
            _device.Store.SetPaid(Product);

            var purchase = await _service.Purchase(Product, new Extra { Payload = "user-7" });

            Assert.Equal(PurchaseStatus.Succeeded, purchase.Status);
            Assert.True(purchase.IsValid);
            Assert.Equal("user-7", purchase.DeveloperPayload);
            Assert.True(await _service.IsUnfulfilled(Product));
            Assert.True(await _service.Fulfill(purchase, false));
            Assert.False(await _service.IsUnfulfilled(Product));
            Assert.False(await _service.Fulfill(purchase, false));
        }

        [Fact]
        public async Task AnErrorResponseCodeMapsToTheAdaptersException()
        {
            await _service.Initialize();
            _device.Store.SetPaid(Product);
            await _service.Purchase(Product, new Extra());

            var e = await Assert.ThrowsAsync<PurchaseRequestException>(() => _billing.PurchaseProduct(Product, ItemType.inapp));
            Assert.Equal(BillingResponseCode.ItemAlreadyOwned, e.Bundle.GetResponseCode());

            var again = await _service.Purchase(Product, new Extra());
            Assert.Equal(PurchaseStatus.Failed, again.Status);
            Assert.Equal(PurchaseError.PaymentInvalid, again.Error);
        }

        public class Extra
        {
            public string Payload;
        }

        private class ExtraProvider : IGooglePlayExtraProvider<Extra>
        {
            public string GetDeveloperPayload(Extra extra) => extra.Payload;
        }

        /// <summary>
        /// Plays what Android does for the app's activity: binds the Play Store's billing service
        /// and runs its purchase screen, handing the result back as an activity result.
        /// </summary>
        private class Device : Activity, IActivity
        {
            public readonly InAppBillingService Store = new InAppBillingService();
            public bool HasPlayStore = true;

            public Activity Activity => this;

            public event Action<int, Result, Intent> Resulted = (c, r, d) => { };

            public override bool BindService(Intent service, IServiceConnection conn, Bind flags)
            {
                if (!HasPlayStore || service.Action != BillingService.IntentAction)
                    return false;
                conn.OnServiceConnected(new ComponentName(InAppBillingService.PackageName, "com.android.vending.billing.InAppBillingService"), Store);
                return true;
            }

            public override void UnbindService(IServiceConnection conn)
            {
            }

            public override void StartIntentSenderForResult(IntentSender intent, int requestCode, Intent fillInIntent, ActivityFlags flagsMask, ActivityFlags flagsValues, int extraFlags)
            {
                var result = Store.RunPurchaseScreen();
                OnActivityResult(requestCode, result.Item1, result.Item2);
            }

            protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
            {
                Resulted(requestCode, resultCode, data);
            }
        }

        private class Observer : IGooglePlayPurchaseObserver
        {
            public void OnInitStarted() { }
            public void OnInitCompleted() { }
            public void OnInitFailed() { }
            public void OnGetPurchasesCompleted(string response, bool recovery) { }
            public void OnGetPurchasesFailed(string message, bool recovery) { }
            public void OnLaunchStoreViewCompleted(string response) { }
            public void OnLaunchStoreViewFailed(string message) { }
            public void OnPurchaseCompleted(string response) { }
            public void OnPurchaseCanceled(string response) { }
            public void OnPurchaseFailed(string response, string message) { }
            public void OnPurchaseConsumed(bool recovery) { }
            public void OnPurchaseConsumeFailed(string message, bool recovery) { }
        }
    }
}
