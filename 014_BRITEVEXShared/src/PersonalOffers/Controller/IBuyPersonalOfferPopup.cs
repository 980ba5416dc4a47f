/*
 * A personal offer popup. Initialize sets the offer and two cross-out flags, UpdatePersonalOffer
 * swaps in new offer data, and events report a buy click or the offer ending. Dispose is declared
 * here rather than through IDisposable, so a using block won't accept this type.
 */
using System;
using System.Threading.Tasks;
using Evtero;
using SF.Common.UI;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.PersonalOffers.Model;

namespace BRITEVEX.Shared.PersonalOffers.Controller
{
    public interface IBuyPersonalOfferPopup
    {
        void UpdatePersonalOffer(PersonalOffer po);
        Task Initialize(PersonalOffer po, bool isCrossOutDiscountEnabled, bool isCrossOutQuantityEnabled);
        void Dispose();
        event Action BuyPersonalOfferClicked;
        event Action PersonalOfferEnded;
        Popup<Unit> GetPopup();
    }
}
