/*
 * Opens the coin store from a controller and handles its outcome. Execute raises the ShowingPP
 * flag for the whole flow and clears it in a finally block. ExecuteInternal lowers lobby sound and
 * may first show a level-up store notice. It then runs BuyCoinsController, with the hourly bonus
 * widget moved into the store and wired to the store's collect action. A purchase with a positive
 * amount is added to the session balance and confirmed by a success popup. Any other outcome
 * triggers a no-money personal offer, and unless the token was cancelled the lobby is then
 * refreshed.
 */
namespace SOLMETOR.Areas.PaymentPage
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using SOLMETOR.Areas.MachineScreen.Events;

    using Evtero.Ext;
    using SF.Common;
    using SF.Common.Controllers.Infra;
    using SF.Common.UI;

    using BRITEVEX.Shared;
    using BRITEVEX.Shared.Analytics.EventStreaming.Events;
    using BRITEVEX.Shared.Common.Model;
    using BRITEVEX.Shared.Common.Views;
    using BRITEVEX.Shared.Common.Views.Overlays;
    using BRITEVEX.Shared.Payments.Controller;
    using BRITEVEX.Shared.Payments.Model;
    using BRITEVEX.Shared.PersonalOffers.Service;
    using BRITEVEX.Shared.Settings;

    using VDS.Areas.LobbyScreen;

    public class OpenPaymentPageCommand : CommandBase
    {
        private readonly ControllerFactory _controllerFactory;
        private readonly IOverlayFactory _overlayFactory;

        private readonly InvisibleOverlayFactory _invisibleOverlayFactory;

        private readonly GameSession _gameSession;

        private readonly GamerSettings _gamerSettings;

        private readonly PersonalOffersService _personalOffers;

        private readonly PaymentPopups _paymentPopups;

        private readonly UIFactory _uiFactory;

        private readonly CommandFactory _commandFactory;

        private readonly AppEventAggregator _appEventAggregator;

        private readonly SessionEventAggregator _sessionEventAggregator;

        /// <summary>
        /// This widget is moved into the store canvas while the store is open and moved back down
        /// when the store stops.
        /// </summary>
        private readonly HourlyBonusWidgetController _hourlyBonusWidgetController;

        public OpenPaymentPageCommand(
            ControllerFactory controllerFactory,
            IOverlayFactory overlayFactory,
            InvisibleOverlayFactory invisibleOverlayFactory,
            GameSession gameSession,
            GamerSettings gamerSettings,
            PersonalOffersService personalOffers,
            PaymentPopups paymentPopups,
            UIFactory uiFactory,
            CommandFactory commandFactory,
            AppEventAggregator appEventAggregator,
            SessionEventAggregator sessionEventAggregator,
            HourlyBonusWidgetController hourlyBonusWidgetController
            )
        {
            _controllerFactory = controllerFactory;
            _overlayFactory = overlayFactory;
            _invisibleOverlayFactory = invisibleOverlayFactory;
            _gameSession = gameSession;
            _gamerSettings = gamerSettings;
            _personalOffers = personalOffers;
            _paymentPopups = paymentPopups;
            _uiFactory = uiFactory;
            _commandFactory = commandFactory;
            _appEventAggregator = appEventAggregator;
            _sessionEventAggregator = sessionEventAggregator;
            _hourlyBonusWidgetController = hourlyBonusWidgetController;
        }

        /// <summary>
        /// Returns true only when a purchase with a positive amount completed and the token was not
        /// yet cancelled when the store controller returned.
        /// </summary>
        public async Task<bool> Execute(
            ControllerBase controller,
            TransactionSourceType source,
            CancellationToken token,
            ApplicationState applicationState = ApplicationState.Unknown,
            IViewContext innerViewContext = null)
        {
            // The finally block ensures ShowingPP goes back to false even if the store flow
            // throws.
            try
            {
                _appEventAggregator.ShowingPP.OnNext(true);
                return await ExecuteInternal(controller, source, token, applicationState, innerViewContext);
            }
            finally
            {
                _appEventAggregator.ShowingPP.OnNext(false);
            }
        }

        private async Task<bool> ExecuteInternal(
            ControllerBase controller,
            TransactionSourceType source,
            CancellationToken token,
            ApplicationState location = ApplicationState.Unknown,
            IViewContext viewContext = null)
        {
            // Points the widget at this controller's canvas and view context before the store is
            // created.
            _hourlyBonusWidgetController.UpdateCanvasAndViewContext(controller);
            var success = false;
            // Lobby sound drops to 0.2 while the store is open and returns to 1 after the success
            // popup or offer.
            _appEventAggregator.SetLobbySoundVolume.OnNext(0.2f);
            // The level-up notice is awaited before the store opens; its Yes or No result does not
            // change what follows.
            if (_gamerSettings.PaymentPageChanged)
            {
                await ShowLevelUpStorePopup(controller);
            }
            // Clears the new payment page badge because the store is now being shown.
            _sessionEventAggregator.UpdateNewPPBadge.OnNext(false);
            var result = await controller.CreateAndAddController<BuyCoinsController, BuyCoinsResult>(
                _controllerFactory,
                _overlayFactory,
                c =>
                    {
                        // This configuration runs before the controller is added; the source and
                        // location are set on the store controller.
                        c.TransactionSourceType = source;
                        c.AppLocation = location;
                        c.LaunchedAction = () =>
                            {
                                _hourlyBonusWidgetController.MoveWidgetToPopup(c.PCanvas);
                                _hourlyBonusWidgetController.BlinkOnShow();
                            };
                        c.StoppingAction = () =>
                            {
                                _hourlyBonusWidgetController.StopCoinsAnimation();
                                _hourlyBonusWidgetController.MoveDown();
                                // Removes the handler added below, so each store opening
                                // subscribes CollectAction once and unsubscribes it when that
                                // controller stops.
                                _hourlyBonusWidgetController.PlayAnimation -= c.CollectAction;
                                controller.DispatchBubblingEvent(new LobbyTutorialEvent(true));
                            };
                        // The subscription is made at configuration time, before the store
                        // launches, and StoppingAction removes it.
                        _hourlyBonusWidgetController.PlayAnimation += c.CollectAction;
                    },
                viewContext: viewContext);

            // If cancelled while the store was open, the method returns false at once and skips
            // the balance update, offer, sound restore and lobby refresh.
            if (token.IsCancellationRequested)
            {
                return false;
            }
            // Only a completed result with a positive amount counts as a purchase. For example, a
            // completed result with PurchasedAmount 0 goes to the else branch and triggers the
            // no-money offer.
            if (result.IsCompleted && result.Result.PurchasedAmount > 0)
            {
                // The view context is held locked for the balance update and success popup, and
                // the using block releases it.
                using (var lockedContext = await controller.ViewContext.Lock())
                {
                    _gameSession.Balance += result.Result.PurchasedAmount;
                    await _paymentPopups.ShowSuccessPopup(controller, result.Result.PurchasedAmount, result.Result.Cost, result.Result.SrPoints, lockedContext);
                    success = true;
                }
            }
            else
            {
                // The overlay stays up while the offer trigger is pending, and the using block
                // removes it.
                using (_overlayFactory.Show(controller.ViewContext))
                {
                    await _personalOffers.TriggerOffer(BRITEVEX.Shared.API.Model.PersonalOffers.TriggerType.NoMoney);
                }
            }

            _appEventAggregator.SetLobbySoundVolume.OnNext(1f);

            // A cancellation that arrives during the success popup or the offer still returns the
            // purchase outcome but skips the lobby refresh.
            if (token.IsCancellationRequested)
            {
                return success;
            }
            _commandFactory.Get<SOLMETOR.LobbyScreen.UpdateLobbyCommand>().Execute();//update lobby after pp

            return success;
        }

        /// <summary>
        /// The popup result is stored but not read; awaiting the call just holds the flow until the
        /// popup closes.
        /// </summary>
        private async Task ShowLevelUpStorePopup(ControllerBase controller)
        {
            var result = await controller.CreateAndShowPopup<YesNoPopupResult>(_invisibleOverlayFactory, () => CreateLevelUpStorePopup(_gamerSettings.PaymentPage.levelsDifferencePercent));
        }

        /// <summary>
        /// In this code only the go-to-store button closes the popup, and it closes it with Yes.
        /// The caller passes the percent from payment page settings, and the level comes from the
        /// session's user info.
        /// </summary>
        public Popup<YesNoPopupResult> CreateLevelUpStorePopup(int levelsDifferencePercent)
        {
            var content = _uiFactory.CreateAndInitialize<Ext.Popups.StoreLevelUp.StoreLevelUp>();
            var popup = new BRITEVEX.Shared.Login.PopupContract<YesNoPopupResult>(content);
            content.DataModel.LevelText = _gameSession.UserInfo.level.ToCommaSeparatedString();
            content.DataModel.PercentText = levelsDifferencePercent.ToCommaSeparatedString();

            content.GotostoreCommand = () =>
                {
                    popup.DoClose(YesNoPopupResult.Yes);
                };
            return popup;
        }
    }
}
