/*
 * Factory contract for coupon popups, in which each method creates and initializes one popup of
 * type Popup<Unit>.
 */
using SF.Common.UI;
using Evtero;
using BRITEVEX.Shared.Loyalty;

namespace BRITEVEX.Arena.Arena
{
    public interface ICouponUIFactory
    {
        Popup<Unit> CreateAndInitialize_CoinsCollectedPopup(double coins, string status, double multiplier);

        Popup<Unit> CreateAndInitialize_GenericInfoPopup(string button, string caption, string text);

        Popup<Unit> CreateAndInitialize_AlreadyCollectedPopup();

        /// <summary>
        /// Unlike the first method, this one takes the status as a LoyaltyStatus and adds an
        /// isBoosted flag.
        /// </summary>
        Popup<Unit> CreateAndInitialize_CoinsCollectedTRSPopup(double total, LoyaltyStatus status, bool isBoosted, double multiplier);
    }
}
