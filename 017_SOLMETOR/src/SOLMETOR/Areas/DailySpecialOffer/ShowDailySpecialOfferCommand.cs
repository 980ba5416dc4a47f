/*
 * Decides whether to show the daily special offer and runs it. Execute reads the period and
 * close-behaviour settings from dynamic config, falling back to defaults. It builds a cooldown
 * from gamer settings and, if the feature flag and cooldown allow, loads the payment page behind
 * an overlay. When the page has at least three options, it shows the popup and records the open
 * and the close on the cooldown. The popup's buy buttons run a child purchase controller and
 * report each result to the cooldown. Execute must run before the other members, because it sets
 * _controller, _cooldown and _paymentPage, which they all read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DynamicConfig;
using Facebook.Common;
using Ext.Popups.DailyOffer;
using Evtero;
using Evtero.Events;
using Evtero.Scene.V2;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using SF.Common;
using SF.Common.Controllers;
using SF.Common.Controllers.Infra;
using SF.Common.Network;
using SF.Common.UI.Controls;
using SF.Common.Utils;
using Core.Utils;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Payments;
using BRITEVEX.Shared.PersonalOffers.Service;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using UI.Common;
using Core;
using Unit = Facebook.Common.Unit;

namespace SOLMETOR.Areas.DailySpecialOffer
{
    public class ShowDailySpecialOfferCommand : CommandBase
    {
        private readonly Game _game;
        private readonly ControllerFactory _controllerFactory;
        private readonly IOverlayFactory _overlayFactory;
        private readonly UIFactory _uiFactory;
        private readonly PaymentSystem _paymentSystem;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly LoyaltyService _loyaltyService;
        private readonly TrsService _trsService;
        private readonly Navigator _navigator;
        private readonly NavigationStack _navigationStack;
        private readonly PersonalOffersService _personalOffersService;
        private readonly GamerSettings _gamerSettings;
        private readonly WebImageLoader _webImageLoader;
        private readonly GameSession _gameSession;
        private readonly IDynamicConfig _dynamicConfig;

        private ControllerBase _controller;
        private PaymentPage<string> _paymentPage;
        private DailyOffer_ _dailyOffer;
        private PopupContract<Unit> _popup;
        private TouchHook _touchHook;
        private DailySpecialOfferCooldown _cooldown;
        private WebImageSceneObject _customBackground;

        /// <summary>
        /// These are filled from config on each Execute and passed to the cooldown's Init, with
        /// defaults of 24, 72 and 3. The close flags default to false (before purchase) and true
        /// (after purchase).
        /// </summary>
        private int _fistPeriod;
        private int _secondPeriod;
        private int _firstPeriodTimes;
        private bool _closeBeforePurchase;
        private bool _closeAfterPurchase;

        /// <summary>
        /// This only works after Execute has created _cooldown. Before that, reading it would
        /// dereference null.
        /// </summary>
        private bool IsTriggerOffer
        {
            get { return _gameSession.IsFeatureEnabled(GameFeature.DailySpecialOfferPopup) && _cooldown.IsReady;}
        }

        public ShowDailySpecialOfferCommand(
            Game game,
            ControllerFactory controllerFactory,
            IOverlayFactory overlayFactory,
            UIFactory uiFactory,
            PaymentSystem paymentSystem,
            ExecutionStrategies executionStrategies,
            LoyaltyService loyaltyService,
            TrsService trsService,
            Navigator navigator,
            NavigationStack navigationStack,
            PersonalOffersService personalOffersService,
            GamerSettings gamerSettings,
            WebImageLoader webImageLoader,
            GameSession gameSession,
            IDynamicConfig dynamicConfig)
        {
             _game = game;
            _controllerFactory = controllerFactory;
            _overlayFactory = overlayFactory;
            _uiFactory = uiFactory;
            _paymentSystem = paymentSystem;
            _executionStrategies = executionStrategies;
            _loyaltyService = loyaltyService;
            _trsService = trsService;
            _navigator = navigator;
            _navigationStack = navigationStack;
            _personalOffersService = personalOffersService;
            _gamerSettings = gamerSettings;
            _webImageLoader = webImageLoader;
            _gameSession = gameSession;
            _dynamicConfig = dynamicConfig;
        }

        /// <summary>
        /// Returns true only when the popup was actually shown. A disabled feature, an unready
        /// cooldown, a failed page load or fewer than three options all return false.
        /// </summary>
        public async Task<bool> Execute(ControllerBase controller, CancellationToken cancellationToken)
        {
            // TryGet failing leaves the default in place. The keys are used exactly as spelled, so
            // a config entry must match them.
            if (!_dynamicConfig.TryGet("daily_special_offer:fist_period", out _fistPeriod))
                _fistPeriod = 24;

            if (!_dynamicConfig.TryGet("daily_special_offer:second_period", out _secondPeriod))
                _secondPeriod = 72;

            if (!_dynamicConfig.TryGet("daily_special_offer:fist_period_times", out _firstPeriodTimes))
                _firstPeriodTimes = 3;

            if (!_dynamicConfig.TryGet("daily_special_offer:close_before_purchase", out _closeBeforePurchase))
                _closeBeforePurchase = false;

            if (!_dynamicConfig.TryGet("daily_special_offer:close_after_purchase", out _closeAfterPurchase))
                _closeAfterPurchase = true;

            _controller = controller;
            // A fresh cooldown object is built on every Execute from the gamer settings it was
            // given.
            _cooldown = new DailySpecialOfferCooldown(_gamerSettings);
            _cooldown.Init(_fistPeriod, _secondPeriod, _firstPeriodTimes);

            if (IsTriggerOffer)
            {
                // The overlay covers the view only while the page loads; it is removed when the
                // using block ends.
                using (_overlayFactory.Show(_controller.ViewContext))
                    _paymentPage = await GetPaymentPage();
                // The popup has three fixed slots for buy and loyalty buttons (indices 0 to 2), so
                // pages with fewer options are not shown.
                if (_paymentPage != null && _paymentPage.options.Count >= 3)
                {
                    // The open is committed before the await and the close after it. If
                    // ShowSpecialOfferPopup throws, CommitClosePopup is not reached.
                    _cooldown.CommitOpenPopup();
                    await ShowSpecialOfferPopup();
                    _cooldown.CommitClosePopup();
                    return true;
                }
            }
            return false;
        }

        private async Task ShowSpecialOfferPopup()
        {
            _customBackground = new WebImageSceneObject(_game, _webImageLoader, true);
            _dailyOffer = _uiFactory.CreateAndInitialize<DailyOffer_>();

            // The background is loaded before the popup appears. If the controller is stopped
            // meanwhile, the method returns without showing the popup, and Execute still commits
            // the close and returns true.
            using (_overlayFactory.Show(_controller.ViewContext))
            {
                await TrySetCustomBackground(_paymentPage.localizedImagesUrls?.backgroundUrl);
                if (_controller.StopToken.IsCancellationRequested)
                    return;
            }

            _popup = new PopupContract<Unit>(_dailyOffer);
            // Handlers are added with +=, onto a DailyOffer_ instance created fresh for this
            // popup.
            _dailyOffer.CloseCommand += ClosePopup;

            _dailyOffer.Buy0Command += () => OnBuyButtonClick(0);
            _dailyOffer.Buy1Command += () => OnBuyButtonClick(1);
            _dailyOffer.Buy2Command += () => OnBuyButtonClick(2);

            _dailyOffer.Loyaltybenefits0Command += () => OnLoyaltyBenefitsClick(0);
            _dailyOffer.Loyaltybenefits1Command += () => OnLoyaltyBenefitsClick(1);
            _dailyOffer.Loyaltybenefits2Command += () => OnLoyaltyBenefitsClick(2);

            // The close-button style depends on whether any option has a discount. The 0.00001
            // threshold treats tiny float values as no discount.
            if (_paymentPage.options.Any(o => o.discountPercentage > 0.00001f))
                _dailyOffer.CloseBtn_Up();
            else
                _dailyOffer.CloseBtn_Up2();

            for (var i = 0; i < _paymentPage.options.Count; i++)
            {
                // The pre-discount amount is derived from the discounted quantity. For example,
                // quantity 1200 with discountPercentage 20 gives 1200 / 1.2 = 1000.
                var wasCoins = _paymentPage.options[i].quantity / (1 + _paymentPage.options[i].discountPercentage/100.0);

                _dailyOffer.DailySpecialOffer_DataModel.SetCoins(i, _paymentPage.options[i].quantity);
                _dailyOffer.DailySpecialOffer_DataModel.SetPrice(i, _paymentPage.options[i].cost);
                _dailyOffer.DailySpecialOffer_DataModel.SetDiscount(i, _paymentPage.options[i].discountPercentage);
                _dailyOffer.DailySpecialOffer_DataModel.SetWasCoins(i, wasCoins);
                _dailyOffer.DailySpecialOffer_DataModel.SetStatusPoins(i, _paymentPage.options[i].srPoints);

                // The two HR values are picked by the feature flag, giving 3 and 2 when it is
                // enabled and 4 and 3 otherwise. They are the same for every option.
                var is350StubActive = _gameSession.IsFeatureEnabled(GameFeature.HRConversionsDisable);
                var hrConversionRate = is350StubActive ? 3 : 4;
                var hrConversionComplete = is350StubActive ? 2 : 3;

                _dailyOffer.DailySpecialOffer_DataModel.SetWasHR(i, hrConversionRate);
                _dailyOffer.DailySpecialOffer_DataModel.SetHR(i, hrConversionComplete);

                _dailyOffer.DailySpecialOffer_DataModel.SetDay(i, 7);
                // The discount badge is looked up by id "Discount{i}". If no element with that id
                // exists, the null-conditional skips it.
                var discountSceneObject = _dailyOffer.FindById<SceneObject>($"Discount{i}");
                if (_paymentPage.options[i].discountPercentage > 0.00001f)
                    discountSceneObject?.StateMachine.SendEvent(new ParamEvent<string>("show"));
                else
                    discountSceneObject?.StateMachine.SendEvent(new ParamEvent<string>("hide"));
            }

            // This waits until the popup closes, through ClosePopup's DoClose, or until the stop
            // token fires. Only then are the popup and touch hook disposed.
            await _controller.ViewContext.Show(_popup, _controller.StopToken);

            Dispose();
        }

        /// <summary>
        /// Because this is async void, exceptions from the purchase are not seen by the button that
        /// raised it. The cooldown records every result. An auto-close after purchase happens only
        /// when the popup was not already closed before buying, the after-purchase flag is on and
        /// the purchase succeeded.
        /// </summary>
        private async void OnBuyButtonClick(int buttonIndex)
        {
            if(_closeBeforePurchase)
                ClosePopup();

            var purchaseResult = await BuySpecialOffer(buttonIndex);
            _cooldown.CommitPurchase(purchaseResult);
            if (!_closeBeforePurchase && _closeAfterPurchase && purchaseResult)
                ClosePopup();
        }

        /// <summary>
        /// Shows the benefits tooltip for the given slot, plus a "_trs_off" state when TRS text
        /// should be hidden. The TouchHook sends "hide" when it is cancelled.
        /// </summary>
        private void OnLoyaltyBenefitsClick(int buttonIndex)
        {
            var showTrsText = _trsService.Enabled && !_loyaltyService.IsMaintenance &&!_trsService.IsMaintenance;

            _dailyOffer.Benefits0.StateMachine.SendEvent(new ParamEvent<string>($"show{buttonIndex}"));
            if (!showTrsText)
                _dailyOffer.Benefits0.StateMachine.SendEvent(new ParamEvent<string>($"show{buttonIndex}_trs_off"));

            // Each click creates a new hook in _touchHook, and Dispose disposes only the one held
            // there at that time.
            _touchHook = new TouchHook("LoyaltyBenefitsTooltip", _navigator, _navigationStack, _game.Platform.GameThreadEnvironment);
            _touchHook.Canceled += () => _dailyOffer.Benefits0.StateMachine.SendEvent(new ParamEvent<string>("hide"));
            _touchHook.Add(true);
        }

        private void ClosePopup()
        {
            // Does nothing if the popup has not been created. Otherwise it completes the await in
            // ShowSpecialOfferPopup.
            _popup?.DoClose(Unit.Nothing);
        }

        private async Task<PaymentPage<string>> GetPaymentPage()
        {
            // An empty parameter array is passed. ReturnOnException turns any failure into null,
            // which Execute treats as "no offer".
            var dailySpecialOfferPaymentPage = await Exec.AsyncBlock(async () => await _paymentSystem.GetPaymentPage<string>(PaymentPageType.DailySpecialOffer, new KeyValuePair<string, string>[0],
                _controller.ViewContext, _controller.StopToken))
                    .With(func => _executionStrategies.ReturnOnException(func, null))
                    .Build();

            return dailySpecialOfferPaymentPage;
        }

        private async Task<bool> BuySpecialOffer(int optionIndex)
        {
            if (_paymentPage == null)
                return false;

            // The purchase runs as a child controller on a child view context tied to the same
            // stop token.
            var purchaseResult =
                await _controller.CreateAndAddController<BuyDailySpecialOfferController, bool>(_controllerFactory,
                    _overlayFactory,
                    c =>
                    {
                        c.PaymentPage = _paymentPage;
                        c.OptionIndex = optionIndex;
                    },
                    viewContext: _controller.ViewContext.CreateChild(_controller.StopToken));

            // A null result, an unfinished one or a false result all count as a failed purchase.
            return purchaseResult != null && purchaseResult.IsCompleted && purchaseResult.Result;
        }

        private async Task<bool> TrySetCustomBackground(string backgroundUrl)
        {
            // With no URL the default background is kept and no load is attempted.
            if (string.IsNullOrEmpty(backgroundUrl))
                return false;

            var loaded = await _customBackground.LoadImageAsync(backgroundUrl);
            if (loaded)
                _game.Platform.GameThreadEnvironment.Marshal(() =>
                {
                    _dailyOffer.BackgroundDefault?.ExtractedFromParent();
                    _dailyOffer.BackgroundDefault?.Dispose();
                    _dailyOffer.BackgroundDefault = null;
                    _dailyOffer.Background.AddChild(_customBackground);
                });

            return loaded;
        }

        /// <summary>
        /// This is a private cleanup method rather than an IDisposable implementation. It runs only
        /// at the end of ShowSpecialOfferPopup.
        /// </summary>
        private void Dispose()
        {
            _popup?.Dispose();
            _touchHook?.Dispose();
        }
    }
}
