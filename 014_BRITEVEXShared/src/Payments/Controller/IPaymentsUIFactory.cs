/*
 * Builds payment popups that come already initialized: the buy-coins popup and four result popups
 * (oops, almost there, success, and a success popup that also shows loyalty status and points).
 * Every result popup returns Popup<Unit>, which carries no value.
 */
using System;
using Evtero;
using SF.Common.UI;
using BRITEVEX.Shared.Loyalty;

namespace BRITEVEX.Shared.Payments.Controller
{
    public interface IPaymentsUIFactory
    {
        Popup<Unit> CreateAndInitialize_PaymentResultPopup_AsMediumOops(string title, string body, string button);

        IBuyCoinsPopup CreateAndInitialize_BuyCoinsPopup();


        Popup<Unit> CreateAndInitialize_SuccessPaymentPopup(string quantity, string cost, LoyaltyStatus socialStatus, int srPoints, bool isMaintenance, bool isTrsBoosted, Action action);

        Popup<Unit> CreateAndInitialize_PaymentResultPopup_AlmostThere(string title, string body, string button);

        Popup<Unit> CreateAndInitialize_PaymentResultPopup_AsSuccess(string coins, string price);
    }
}
