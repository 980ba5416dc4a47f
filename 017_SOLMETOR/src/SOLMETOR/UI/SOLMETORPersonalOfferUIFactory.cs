/*
 * Creates the personal-offer purchase popup and gives it the image loader, TRS service and loyalty
 * service this factory was built with. It returns the view itself as IBuyPersonalOfferPopup, not a
 * popup contract.
 */
using BRITEVEX.Shared;
using SF.Common.UI;
using Evtero;
using BRITEVEX.Shared.PersonalOffers.Controller;
using Ext.Popups.PersonalOffer;
using SF.Common.Network;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.Loyalty;

namespace SOLMETOR.UI
{
	public class SOLMETORPersonalOfferUIFactory: IPersonalOfferUIFactory
	{
		readonly UIFactory _uiFactory;
		readonly WebImageLoader _webImageLoader;
		readonly TrsService _trsService;
		readonly LoyaltyService _loyaltyService;

		public SOLMETORPersonalOfferUIFactory(UIFactory uiFactory, WebImageLoader webImageLoader, TrsService trsService, LoyaltyService loyaltyService)
		{
			_uiFactory = uiFactory;
			_webImageLoader = webImageLoader;
			_trsService = trsService;
			_loyaltyService = loyaltyService;
		}

		public IBuyPersonalOfferPopup CreateAndInitialize_BuyPersonalOfferPopup()
		{
			var popup = _uiFactory.CreateAndInitialize<PersonalOfferPopup>();
			// Init runs on each new popup before it is returned, so callers get it already holding
			// these services.
			popup.Init(_webImageLoader, _trsService, _loyaltyService);
			return popup;
		}
	}
}
