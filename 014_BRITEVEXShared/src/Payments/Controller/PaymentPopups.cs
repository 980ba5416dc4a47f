/*
 * Picks and shows the popup that reports how an in-app purchase ended: failure, a restricted
 * device, rejected or pending verification, or success. ChooseAndShowPurchaseFailedPopup looks at
 * the payment's purchase error and then its verification status, and hands off to one of the
 * failure popup methods. Each of those methods awaits the game's SwitchContext and then builds its
 * popup through the payments UI factory inside CreateAndShowPopup. ShowSuccessPopup shows a
 * loyalty-aware popup when the session has TRS enabled, and a plain success popup otherwise. All
 * collaborators come in through the constructor and are kept in read-only fields.
 */
using System;
using System.Threading.Tasks;
using InAppPurchases;
using Evtero;
using Evtero.Ext;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Shared.Benefits;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.TotalRewardsSocial;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.TrsPromo;

namespace BRITEVEX.Shared.Payments.Controller
{
    public class PaymentPopups
    {
        private readonly Game _game;
        private readonly IPaymentsUIFactory _uiFactory;
        private readonly IOverlayFactory _overlayFactory;
        private readonly GameSession _gameSession;
        private readonly LoyaltyService _loyaltyService;
        private readonly TrsService _trsService;
        private readonly CommandFactory _commandFactory;
        private readonly BenefitsUICustomizer _benefitsUiCustomizer;

        public PaymentPopups(Game game, IPaymentsUIFactory uiFactory, IOverlayFactory overlayFactory, GameSession gameSession, LoyaltyService loyaltyService, TrsService trsService, CommandFactory commandFactory, BenefitsUICustomizer benefitsUiCustomizer)
        {
            this._game = game;
            this._uiFactory = uiFactory;
            this._overlayFactory = overlayFactory;
            this._gameSession = gameSession;
            this._loyaltyService = loyaltyService;
            this._trsService = trsService;
            this._commandFactory = commandFactory;
            this._benefitsUiCustomizer = benefitsUiCustomizer;
        }

        /// <summary>
        /// Purchase errors are checked before verification status, so a payment that has any error
        /// never reaches the verification branches. A null Purchase and any unlisted error code
        /// both get the fixed failure text. PURCHASE_FAILED, ALREADY_OWNED and NO_SERVER_RESPONSE
        /// instead show the purchase's own UserFriendlyError. If there is no error and the status
        /// is neither REJECTED nor RETRYING, no popup is shown.
        /// </summary>
        public async Task ChooseAndShowPurchaseFailedPopup(ControllerBase controller, IPayment<PaymentExtra> payment)
        {
            if (payment.Purchase == null)
                await this.ShowPurchaseFailedPopup(controller);
            else if (payment.Purchase.Error != PurchaseError.NONE)
            {
                if (payment.Purchase.Error == PurchaseError.PURCHASE_RESTRICTED)
                    await this.ShowPaymentsRestrictedPopup(controller);
                else if (payment.Purchase.Error == PurchaseError.PURCHASE_FAILED || payment.Purchase.Error == PurchaseError.ALREADY_OWNED || payment.Purchase.Error == PurchaseError.NO_SERVER_RESPONSE)
                    await this.ShowGenericPurchaseFailedPopup(controller, payment.Purchase.UserFriendlyError);
                else
                    await this.ShowPurchaseFailedPopup(controller);
            }
            else if (payment.VerifyStatus == InAppPurchases.VerifyStatus.REJECTED)
            {
                // A rejected payment whose transaction status is FORCE_CLOSE,
                // TRANSACTION_NOT_FOUND or FULFILLED_EXTERNALLY shows nothing. Every other
                // rejected status shows the verification-failed popup.
                if (payment.Extra.TransactionStatus != "FORCE_CLOSE" && payment.Extra.TransactionStatus != "TRANSACTION_NOT_FOUND" && payment.Extra.TransactionStatus != "FULFILLED_EXTERNALLY")
                    await this.ShowPurchaseVerificationFailedPopup(controller);
            }
            else if (payment.VerifyStatus == InAppPurchases.VerifyStatus.RETRYING)
                await this.ShowRetryingVerificationPopup(controller);
        }

        public async Task ShowPurchaseFailedPopup(ControllerBase controller)
        {
            // SwitchContext is awaited before the factory call, so the popup is created only after
            // that switch finishes. The other popup methods follow the same order.
            await _game.SwitchContext();

            await ControllerExtensions.CreateAndShowPopup(controller, _overlayFactory, () =>
            {
                return _uiFactory.CreateAndInitialize_PaymentResultPopup_AsMediumOops("   OOPS...", "You were in the middle of a purchase,\r\nbut it did not go through.\r\nYou were not charged.\r\nPlease try again.", "OK");
            });
        }

        public async Task ShowGenericPurchaseFailedPopup(ControllerBase controller, string message)
        {
            await _game.SwitchContext();

            await ControllerExtensions.CreateAndShowPopup(controller, _overlayFactory, () =>
            {
                // The message is shown exactly as passed. When called from
                // ChooseAndShowPurchaseFailedPopup, it is the purchase's UserFriendlyError.
                return _uiFactory.CreateAndInitialize_PaymentResultPopup_AsMediumOops("   OOPS...", message, "OK");
            });
        }

        public async Task ShowPaymentsRestrictedPopup(ControllerBase controller)
        {
            await _game.SwitchContext();

            await ControllerExtensions.CreateAndShowPopup(controller, _overlayFactory, () =>
            {
                return _uiFactory.CreateAndInitialize_PaymentResultPopup_AsMediumOops("   OOPS...", "It is impossible to make payments with this\r\ndevice. Please check device configuration and\r\ntry again.", "OK");
            });
        }

        protected async Task ShowPurchaseVerificationFailedPopup(ControllerBase controller)
        {
            await _game.SwitchContext();

            await ControllerExtensions.CreateAndShowPopup(controller, _overlayFactory, () =>
            {
                return _uiFactory.CreateAndInitialize_PaymentResultPopup_AsMediumOops("   OOPS...", "You were in the middle of a purchase,\r\nbut it did not go through.\r\nPlease try again.", "OK");
            });
        }

        protected async Task ShowRetryingVerificationPopup(ControllerBase controller)
        {
            await _game.SwitchContext();

            await ControllerExtensions.CreateAndShowPopup(controller, _overlayFactory, () =>
            {
                // Unlike the other failure popups, this uses the AlmostThere layout, because the
                // purchase may still complete after the app restarts.
                return _uiFactory.CreateAndInitialize_PaymentResultPopup_AlmostThere("ALMOST THERE!", "Please restart (force quit) the application\r\nto complete your purchase.\r\nIf you do not receive a confirmation message\r\nshortly after restarting, please contact Support.", "OK");
            });
        }


        public async Task ShowSuccessPopup(ControllerBase controller, double amount, double cost, int srPoints, IViewContext viewContext = null)
        {
            // The resolved context is used only in the non-TRS branch below. The TRS branch always
            // shows its popup on controller.ViewContext.
            var currentViewContext = viewContext ?? controller.ViewContext;

            if (this._gameSession.IsTrsEnabled)
            {
                var hasBooster = false;
                // If Promotions is null, hasBooster stays false.
                if (this._trsService.Promotions != null)
                {
                    // && binds tighter than ||. A STATUS_BOOST promo therefore counts whatever its
                    // description is, while SP_MULTIPLIER counts only with description PURCHASE or
                    // PURCHASE_LVLUP. For example, an SP_MULTIPLIER with description LOGIN gives
                    // false.
                    hasBooster = this._trsService.Promotions.Exists(promo => promo.type == "STATUS_BOOST" || promo.type == "SP_MULTIPLIER" && (promo.description == "PURCHASE" || promo.description == "PURCHASE_LVLUP"));
                }

                // The maintenance flag is true if either the loyalty or the TRS service reports
                // maintenance. The callback opens the reward widget through
                // OpenOneRewardWidgetCommand for this controller. The using block disposes the
                // popup once Show has completed.
                using (var popup = _uiFactory.CreateAndInitialize_SuccessPaymentPopup(amount.ToCommaSeparatedString(), cost.ToCommaSeparatedStringWithFractional(), _loyaltyService.SocialStatus, srPoints, _loyaltyService.IsMaintenance || _trsService.IsMaintenance, hasBooster, async () =>
                    {
                        await _commandFactory.Get<OpenOneRewardWidgetCommand>().Execute(controller, null, "");
                    }))
                {
                    // Benefits are applied only when the popup implements
                    // IPopupWithBenefitContainer and its container is non-null. Otherwise the
                    // popup is shown without them.
                    var popupWithBenefitContainer = popup as IPopupWithBenefitContainer;
                    if (popupWithBenefitContainer != null && popupWithBenefitContainer.GetContainer() != null)
                    {
                        _benefitsUiCustomizer.ApplyBenefits(popupWithBenefitContainer.GetContainer());
                    }

                    await controller.ViewContext.Show(popup, controller.StopToken, null);
                }
            }
            else
            {
                await ControllerExtensions.CreateAndShowPopup(controller, _overlayFactory, () =>
                {
                    // The amount is formatted with ToCommaSeparatedString, and the cost with the
                    // variant that keeps the fractional part.
                    return _uiFactory.CreateAndInitialize_PaymentResultPopup_AsSuccess(amount.ToCommaSeparatedString(), cost.ToCommaSeparatedStringWithFractional());
                }, currentViewContext);
            }
        }
    }
}
