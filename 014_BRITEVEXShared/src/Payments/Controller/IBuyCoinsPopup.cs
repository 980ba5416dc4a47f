/*
 * A buy-coins popup. The awaitable Initialize fills it with package options, a multiplier, the
 * user's level, a background, the loyalty status and TRS flags, and BuyCoinsClicked reports the
 * option the user picks. The popup is IDisposable, so it can sit in a using block.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evtero;
using SF.Common.Network;
using SF.Common.UI;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Payments.Model;

namespace BRITEVEX.Shared.Payments.Controller
{
    public interface IBuyCoinsPopup : IDisposable
    {
        Task Initialize(List<Option<string>> options, double multiplier, int userLevel, string backgroundUrl, LoyaltyStatus loyaltyStatus, bool isTrsOn, bool isTrsBoosted, WebImageLoader webImageLoader);
        Popup<Unit> GetPopup();
        event Action<Option<string>> BuyCoinsClicked;
        void PlayCollectAnimation();
    }
}
