using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Autofac;
using BRITEVEX.Android;
using BRITEVEX.Arena.Login;
using BRITEVEX.Arena.Login.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.Settings;
using Com.Android.Vending.Billing;
using Communicator.Core;
using Core.Utils.TasksGraph;
using Evtero;
using Evtero.Scene.V2;
using InAppPurchases;
using InAppPurchases.GooglePlay;
using SF.Common.UI;
using Xamarin.Facebook;
using Xunit;

namespace Game.Tests.Arena
{
    /// <summary>
    /// The app run as in the root flow tests, past the start: the login screen and the signed-in
    /// scope's payments.
    /// </summary>
    [Collection("App start")]
    public class SignedInFlowTests
    {
        /// <summary>
        /// The login screen without its scene: the test presses its Facebook button.
        /// </summary>
        private sealed class BlankLoginScreen : LoginScreenContract
        {
            public int Completed;

            public BlankLoginScreen(global::Evtero.Game game) : base(new UIControl(new SceneObject(game), null), null)
            {
                InvokeComplete += () => Completed++;
            }

            public void PressFacebook()
            {
                OnFacebookClicked();
            }
        }

        private sealed class BlankLoginUI : ILoginControllerUI
        {
            private readonly global::Evtero.Game _game;
            private readonly List<BlankLoginScreen> _screens;

            public BlankLoginUI(global::Evtero.Game game, List<BlankLoginScreen> screens)
            {
                _game = game;
                _screens = screens;
            }

            public LoginScreenContract CreateLoginScreen()
            {
                var screen = new BlankLoginScreen(_game);
                _screens.Add(screen);
                return screen;
            }

            public Popup<bool> CreateUpdateAvailablePopup() => throw new NotSupportedException();
            public Popup<YesNoPopupResult> CreateAllowNotificationsPopup() => throw new NotSupportedException();
            public Popup<Unit> CreateConnectionLostPopup() => throw new NotSupportedException();
            public Popup<bool> CreateOptionalUpdateAvailablePopup() => throw new NotSupportedException();
            public Popup<GenericPopupResult> CreateErrorPopup() => throw new NotSupportedException();
        }

        /// <summary>
        /// A device whose Play Store binds: its billing service is the stand-in, and its purchase
        /// screen answers at once.
        /// </summary>
        private sealed class PlayStoreActivity : GoogleMainActivity
        {
            public readonly InAppBillingService Store = new InAppBillingService();

            public override bool BindService(Intent service, IServiceConnection conn, Bind flags)
            {
                if (service.Action != BillingService.IntentAction)
                {
                    return base.BindService(service, conn, flags);
                }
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
        }

        [Fact]
        public void ACancelledFacebookLoginReturnsToTheLoginScreenWithTheGameRunning()
        {
            using (var server = new global::GameServer.Server())
            {
                var screens = new List<BlankLoginScreen>();
                BlankLoginScreen screen = null;
                var framesAfter = 0;
                try
                {
                    var steps = RootFlowTests.RunApp(server.Start(0), (game, names) =>
                    {
                        if (screen == null && screens.Count > 0)
                        {
                            screen = screens[0];
                            StandInUser.CancelsLogin = true;
                            screen.PressFacebook();
                        }
                        return screen != null && screen.Completed > 0 && ++framesAfter == 30;
                    }, register: builder =>
                    {
                        builder.Register(c => new BlankLoginUI(c.Resolve<global::Evtero.Game>(), screens)).As<ILoginControllerUI>();
                        builder.RegisterType<RootFlowTests.BlankOverlays>().As<IOverlayFactory>();
                    },
                    // A player who has not chosen a login yet is shown the login screen.
                    signedIn: scope => scope.Resolve<AppSettings>().LastLoginType.Value = LoginMode.None);

                    Assert.Equal(30, framesAfter);
                    Assert.Contains("SocialNetworkLoginController", steps);
                    Assert.DoesNotContain("LoadController", steps);
                    Assert.Single(steps, "LoginController");
                }
                finally
                {
                    StandInUser.CancelsLogin = false;
                }
            }
        }

        [Fact]
        public void APaidCoinsBuyReachesThePaymentServiceWithItsFieldsAndIsCreditedOnce()
        {
            using (var server = new global::GameServer.Server())
            {
                var activity = new PlayStoreActivity();
                var load = new Shared.OfferTests.HeldLoad();
                ILifetimeScope signedIn = null;
                Task<double[]> buy = null;
                RootFlowTests.RunApp(server.Start(0), (game, names) =>
                {
                    if (buy == null && names.Contains("LoadController"))
                    {
                        buy = BuyCoins(signedIn, activity.Store);
                    }
                    return buy != null && buy.IsCompleted;
                }, activity, register: builder => builder.RegisterInstance(load).As<IGraphBuilderExtender>(), signedIn: scope => signedIn = scope);

                Assert.NotNull(buy);
                var balances = buy.Result;
                Assert.Equal(global::GameServer.Server.StartBalance + balances[0], balances[1]);
                Assert.Equal(balances[1], balances[2]);
                Assert.Equal(balances[1], balances[3]);
            }
        }

        /// <summary>
        /// Buys the second coin pack as the buy-coins popup does and verifies the purchase once
        /// more; gives the pack's coins, the server's balance after the buy, the app's balance
        /// and the server's balance after the second verification. The load is held meanwhile: its
        /// end ends the signed-in scope and cancels the scope's requests.
        /// </summary>
        private static async Task<double[]> BuyCoins(ILifetimeScope scope, InAppBillingService store)
        {
            var service = scope.Resolve<IPaymentService<PaymentExtra>>();
            var payments = scope.Resolve<PaymentSystem>();
            var flow = scope.Resolve<PaymentFlow>();
            var verifier = scope.Resolve<IPaymentVerifier<GooglePlayPurchase, PaymentExtra>>();
            var balance = scope.Resolve<IBalance>();
            var session = scope.Resolve<GameSession>();
            var lobby = scope.Resolve<LobbyApi>();

            Assert.True(await service.Initialize());
            var page = await payments.GetPaymentPage<string>(PaymentPageType.Coins, new KeyValuePair<string, string>[0], null, CancellationToken.None);
            var option = page.options[1];
            store.SetPaid(option.mobileProductName);

            var result = await flow.Buy(PaymentType.Coins, option.mobileProductName, option.cost,
                () => payments.CreateTransaction(PaymentType.Coins, option.mobileProductName, option.cost, page.pageId, option.optionId,
                    TransactionSourceType.BuyCoinsButton, new KeyValuePair<string, string>[0]));

            Assert.Equal(PaymentFlowStatus.Completed, result.Status);
            Assert.Equal(option.optionId, result.Payment.Extra.TransactionStatusResponse.paymentOptionId);
            var bought = (await lobby.GetUserInfo(session.Session)).balance;

            await verifier.Verify((Payment<GooglePlayPurchase, PaymentExtra>)result.Payment);
            Assert.Equal(PaymentWarning.ALREADY_PROVIDED, result.Payment.Warning);

            return new[] { option.basicCoins, bought, balance.RealBalance, (await lobby.GetUserInfo(session.Session)).balance };
        }
    }
}
