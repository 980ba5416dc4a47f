/*
 * Runs once when started and drains the deeplinks queued in DeeplinkingService, handing each one
 * to a handler chosen by its runtime type. Each handler reports the next step by completing the
 * controller with a DeeplinkResult, such as free spins collected, open gifts, the payment page or
 * a machine. Coupon and open-gifts links first require a non-anonymous login. Anonymous users
 * instead get a connect popup flow that may start a social-network login and bubble a LoginEvent,
 * while that link returns false. OnStart also completes with DeeplinkResult.Default in its finally
 * block, after any handler may already have completed with a specific result.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Communicator.Core;
using Core;
using Core.Controllers.Infra;
using SOLMETOR.Areas.Generic;
using Evtero;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using BRITEVEX.Arena.Arena;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Deeplinking;
using BRITEVEX.Shared.Gifts;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Navigation.Events;
using BRITEVEX.Shared.RegistrationReminders;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.UI;
using XLog;

namespace SOLMETOR.Arena
{
    public class DeeplinkingController : ControllerWithResultBase<DeeplinkResult>
    {
        /// <summary>
        /// Shared by all instances; written to only when ProcessLinks fails in OnStart.
        /// </summary>
        private static Logger Log = LogManager.Default.GetLogger(nameof(DeeplinkingController));

        private readonly EmailReminderService _emailReminderService;
        private readonly Game _game;
        private readonly DeeplinkingService _deeplinkingService;
        private readonly CommandFactory _commandFactory;
        private readonly GamerSettings _gamerSettings;
        private readonly GameSession _gameSession;
        private readonly ControllerFactory _controllerContext;
        private readonly UIFactory _uiFactory;
        private readonly IOverlayFactory _overlayFactory;
        private readonly IGenericPopupControllerUIFactory _genericPopupControllerUiFactory;
        /// <summary>
        /// A second overlay factory, used only to show the why-connect details popup inside
        /// CheckIfConnected.
        /// </summary>
        private readonly IOverlayFactory _loadingOverlayFactory;
        private readonly RenvatraAnalytics _analytics;
        private readonly IGiftApi _giftApi;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly ShowGenericPopupCommand<Evtero.Unit> _showGenericPopupCommand;

        public DeeplinkingController(EmailReminderService emailReminderService, Game game, 
            DeeplinkingService deeplinkingService, CommandFactory commandFactory, GamerSettings gamerSettings, 
            GameSession gameSession, ControllerFactory controllerContext, UIFactory uiFactory, 
            IOverlayFactory overlayFactory, IGenericPopupControllerUIFactory genericPopupControllerUiFactory, 
            IOverlayFactory loadingOverlayFactory, RenvatraAnalytics analytics, IGiftApi giftApi, 
            ExecutionStrategies executionStrategies)
        {
            _emailReminderService = emailReminderService;
            _game = game;
            _deeplinkingService = deeplinkingService;
            _commandFactory = commandFactory;
            _gamerSettings = gamerSettings;
            _gameSession = gameSession;
            _controllerContext = controllerContext;
            _uiFactory = uiFactory;
            _overlayFactory = overlayFactory;
            _genericPopupControllerUiFactory = genericPopupControllerUiFactory;
            _loadingOverlayFactory = loadingOverlayFactory;
            _analytics = analytics;
            _giftApi = giftApi;
            _executionStrategies = executionStrategies;
            // Resolved once here and reused by the open-gifts handler for its already-collected
            // message.
            _showGenericPopupCommand = commandFactory.Get<ShowGenericPopupCommand<Evtero.Unit>>();
        }

        protected override void OnInitialize()
        {
        }

        /// <summary>
        /// Queues the URL with DeeplinkingService as a coupon link, so a later ProcessLinks run can
        /// turn it into a CouponDeeplink. The isActive flag is not read.
        /// </summary>
        private void OnCouponRecieved(string url, bool isActive)
        {
            _deeplinkingService.AppendLink(url, LinkType.Coupon);
        }



        /// <summary>
        /// Because this is async void, any failure inside ProcessLinks is caught and logged here
        /// rather than escaping. The finally block completes the controller even when processing
        /// throws.
        /// </summary>
        protected override async void OnStart()
        {
            try
            {
                // ProcessDeeplink is passed as the per-link callback, so every link goes through
                // the type dispatch below.
                await _deeplinkingService.ProcessLinks(ProcessDeeplink);
            }
            catch (Exception e)
            {
                Log.Warn("Failed to process deeplinking", e);
            }
            finally
            {
                Complete(DeeplinkResult.Default);
            }
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
        }

        /// <summary>
        /// Once the controller is stopping, this returns false without touching the link. Deeplink
        /// subclasses other than the three handled here throw NotSupportedException.
        /// </summary>
        private Task<bool> ProcessDeeplink(DeeplinkBase deeplink)
        {
            if (StopToken.IsCancellationRequested)
            {
                return Task.FromResult(false);
            }

            if (deeplink is CouponDeeplink)
            {
                return Process(deeplink as CouponDeeplink);
            }
            else if (deeplink is OpenGiftsDeeplink)
            {
                return Process(deeplink as OpenGiftsDeeplink);
            }
            else if (deeplink is OpenThroughDeeplink)
            {
                return Process(deeplink as OpenThroughDeeplink);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        private async Task<bool> Process(CouponDeeplink deeplink)
        {
            if (!await CheckIfConnected()) return false;

            // The counter goes up before collection is attempted, so it counts every coupon link
            // from a connected user, whatever the command returns.
            _gamerSettings.CollectedFacebookCoupons.Value += 1;

            var commandResult = await _commandFactory.Get<CollectCouponCommand>().Execute(this, deeplink.CouponToken);
            // Only Collected completes with free spins, with Value set to the amount granted.
            // NotCollectable instead fires the send-gifts trigger, unless the controller is
            // stopping. Any other result just returns true.
            if (commandResult.Result == CollectCouponCommand.Result.Collected)
            {
                Complete(new DeeplinkResult { Type = DeeplinkResultType.CollectFreeSpins, Value = commandResult.FreeSpinsAmount});

            }
            else if (!StopToken.IsCancellationRequested && commandResult.Result == CollectCouponCommand.Result.NotCollectable)
            {
                await _commandFactory.Get<SendGiftsTriggerCommand>().Execute(this, SendGiftsTrigger.Other);
            }
            return true;
        }


        private async Task<bool> Process(OpenGiftsDeeplink deeplink)
        {
            if (!await CheckIfConnected()) return false;

            // When the user-info flag already marks a gift as ready, this skips the gift request
            // and opens gifts directly.
            if (_gameSession.UserInfo.IsLucyGiftReady)
            {
                Complete(new DeeplinkResult { Type = DeeplinkResultType.OpenGifts});
                return true;
            }

            // A recoverable exception from the gift request yields null, which is handled like an
            // empty list and leads to the already-collected popup. ConfigureAwait(false) lets the
            // continuation leave the game's context.
            var coupons = await global::Core.Utils.Exec.AsyncBlock(LoadGiftsUnsafe)
                .With(CatchExceptionsAsync)
                .Build()
                .ConfigureAwait(false);
            if (coupons != null && coupons.Length > 0)
            {
                Complete(new DeeplinkResult { Type = DeeplinkResultType.OpenGifts });
                return true;
            }

            // Returns to the game's context before showing UI, because the awaits above used
            // ConfigureAwait(false).
            await SwitchContext.To(_game);

            await _showGenericPopupCommand.Execute(ViewContext, StopToken, "Aw, Shucks!", "The gift was already collected.", new []{"OK"});

            Complete(DeeplinkResult.Default);
            return true;
        }

        /// <summary>
        /// Maps link types to results without any connection check. ShortProfile also opens gifts,
        /// and unknown types complete with None. No await occurs, so this finishes synchronously.
        /// </summary>
        private async Task<bool> Process(OpenThroughDeeplink deeplink)
        {
            switch (deeplink.DeeplinkType)
            {
                case OpenThroughDeeplinkType.ShortProfile:
                    Complete(new DeeplinkResult { Type = DeeplinkResultType.OpenGifts });
                    break;
                case OpenThroughDeeplinkType.OpenPaymentPage:
                    Complete(new DeeplinkResult { Type = DeeplinkResultType.OpenPaymentPage });
                    break;
                case OpenThroughDeeplinkType.OpenMachine:
                    Complete(new DeeplinkResult { Type = DeeplinkResultType.OpenMachine, Value = deeplink.Value});
                    break;
                case OpenThroughDeeplinkType.ScrollToMachine:
                    Complete(new DeeplinkResult { Type = DeeplinkResultType.ScrollToMachine, Value = deeplink.Value });
                    break;
                case OpenThroughDeeplinkType.ScrollToCasino:
                    Complete(new DeeplinkResult { Type = DeeplinkResultType.ScrollToCasino, Value = deeplink.Value });
                    break;
                default:
                    Complete(new DeeplinkResult { Type = DeeplinkResultType.None });
                    break;
            }

            return true;
        }


        /// <summary>
        /// Returns true only for non-anonymous sessions. Every anonymous path returns false, even
        /// if the user logs in during the flow, so the current link is not acted on in this pass.
        /// </summary>
        private async Task<bool> CheckIfConnected()
        {
            if (_gameSession.LoginMode != LoginMode.Anonymous)
                return true;

            var registrationResult =
                await this.Create(_overlayFactory, GetFbConnectAlmostTherePopup);
            if (registrationResult.IsCancelled)
                return false;

            // The using block disposes the almost-there popup once its flow finishes.
            using (var result = registrationResult.Result)
            {
                _analytics.TrackUI("/lobby/connect-to-collect-coupon/");

                // The linked token lets stopping the controller cancel the popup that is showing.
                var cts = CancellationTokenSource.CreateLinkedTokenSource(StopToken);
                var operationResult = await ViewContext.Show(result, cts.Token);
                if (operationResult.IsCompleted)
                {
                    // WhyConnectClick shows the details popup first and starts the login only if
                    // that popup completes. Any other completed result starts the login at once. A
                    // cancelled popup starts nothing.
                    if (operationResult.Result == RegistrationInfoPopupResult.WhyConnectClick)
                    {
                        var popupOpeningResult =
                            await this.CreateAndShowPopup(_loadingOverlayFactory, GetRegistrationInfoDetailsPopup);
                        if (popupOpeningResult.IsCompleted)
                        {
                            await OnConnectToFacebookClicked();
                        }
                    }
                    else
                    {
                        await OnConnectToFacebookClicked();
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Virtual, so a subclass can supply a different details popup.
        /// </summary>
        protected virtual Popup<Evtero.Unit> GetRegistrationInfoDetailsPopup()
        {
            return _genericPopupControllerUiFactory.CreateWhyConnectPopup();
        }

        private Popup<RegistrationInfoPopupResult> GetFbConnectAlmostTherePopup()
        {
            return _genericPopupControllerUiFactory.CreateFbConnectAlmostTherePopup();
        }

        private async Task<bool> OnConnectToFacebookClicked()
        {
            // The login controller is given the current session's account info and the source
            // "coupons".
            var loginResult =
                await this.CreateAndAddController<SocialNetworkLoginController, SocialNetworkUserInfo>(_controllerContext, _overlayFactory, c =>
                {
                    c.StandaloneAccountInfo = new AccountInfo(_gameSession.Session, _gameSession.UserInfo);
                    c.Source = "coupons";
                }, null);
            // Only a completed login with a non-null user is tracked and bubbled as a LoginEvent,
            // for handlers further up the controller tree.
            if (loginResult.IsCompleted && loginResult.Result != null)
            {
                _analytics.TrackUI("/fconnect/from-collect-coupon/");

                DispatchBubblingEvent(new LoginEvent(loginResult.Result));
            }

            // Returns true whatever the login outcome, and CheckIfConnected ignores this value.
            return true;
        }

        private async Task<Coupon[]> LoadGiftsUnsafe()
        {
            var result = await _giftApi.GetGifts().ConfigureAwait(false);
            // Keeps only coupons whose gift type passes IsSupported, so an unsupported gift alone
            // still counts as none.
            return result.Data.Where(IsSupported).ToArray();
        }

        private Task<Coupon[]> CatchExceptionsAsync(Func<Task<Coupon[]>> func)
        {
            // Turns a recoverable exception from func into a null result instead of an exception.
            return _executionStrategies.ReturnOnRecoverableException(func, null);
        }

        private static bool IsSupported(Coupon coupon)
        {
            // Accepts gift type ids 1, 2 and 3 and rejects every other id.
            return coupon.giftTypeId == 1 || coupon.giftTypeId == 3 || coupon.giftTypeId == 2;
        }
    }
}
