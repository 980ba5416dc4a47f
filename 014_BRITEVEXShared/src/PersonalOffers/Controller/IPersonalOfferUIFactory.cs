/*
 * Creates the popup for buying a personal offer, already initialized.
 */
using SF.Common.UI;
using BRITEVEX.Shared.PersonalOffers.Model;

namespace BRITEVEX.Shared.PersonalOffers.Controller
{
    public interface IPersonalOfferUIFactory
    {
        IBuyPersonalOfferPopup CreateAndInitialize_BuyPersonalOfferPopup();
    }
}
