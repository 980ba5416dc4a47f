/*
 * Supplies the gift-related popups of IGiftsPopupControllerUIFactory. Most methods go through
 * CreateGenericPopup, which builds a Generic view, wraps it in a PopupContract<Unit> and loads it
 * with the title, the body and one button from a PopupTextDescriptor. The error and
 * already-collected popups pass fixed descriptors. The collect-limit popup uses two colored lines
 * instead. Maintenance popups are forwarded to the injected maintenance factory, and
 * SetAccessToken writes the session's token into the static FacebookData.
 */
using UI.Common;
using SF.Common.UI;
using BRITEVEX.Shared.Common;
using SOLMETOR.Areas.Generic;
using BRITEVEX.Shared.UI;
using Evtero;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Login;

namespace SOLMETOR.UI
{
	class SOLMETORGiftsPopupControllerUI : BRITEVEX.Shared.UI.IGiftsPopupControllerUIFactory
	{
		readonly UIFactory _uiFactory;
		readonly BRITEVEX.Shared.UI.IUnderMaintanancePopupControllerUIFactory _underMaintanancePopupControllerUIFactory;
		readonly ShowGenericPopupCommand<Unit> _showGenericPopupCommand;

		public SOLMETORGiftsPopupControllerUI(UIFactory uiFactory, CommandFactory commandFactory, BRITEVEX.Shared.UI.IUnderMaintanancePopupControllerUIFactory underMaintanancePopupControllerUIFactory)
		{
			_uiFactory = uiFactory;
			_underMaintanancePopupControllerUIFactory = underMaintanancePopupControllerUIFactory;
			// The generic-popup command is fetched once here and reused for every popup this
			// instance builds, rather than looked up on each call.
			_showGenericPopupCommand = commandFactory.Get<ShowGenericPopupCommand<Unit>>();
		}
		
		public Popup<Unit> GenericErrorPopup(PopupTextDescriptor descriptor)
		{
			return CreateGenericPopup(descriptor);
		}

		private Popup<Unit> CreateGenericPopup(PopupTextDescriptor descriptor)
		{
			var popup = _uiFactory.CreateAndInitialize<Generic>();
			var popupContract = new PopupContract<Unit>(popup);
			// GenericErrorPopup, CreateCouponExpired, CreateGiftCouldNotBeCollectedPopup and
			// CreateAllGiftsAreSend all reach this with the caller's descriptor unchanged, so they
			// differ only in their texts.
			var parameters = _showGenericPopupCommand.GenerateConstructionParemeterInfo(popupContract, descriptor.Title, descriptor.Body, new []{ descriptor.ButtonName });
			popup.WithData(parameters);
			return popupContract;
		}

		public Popup<Unit> CreateMaintanancePopup(string text)
		{
			return _underMaintanancePopupControllerUIFactory.CreateMaintanancePopup(text);
		}

		public Popup<Unit> CreateCouponExpired(PopupTextDescriptor descriptor)
		{
			return CreateGenericPopup(descriptor);
		}

		public Popup<Unit> CreateGiftCouldNotBeCollectedPopup(PopupTextDescriptor descriptor)
		{
			return CreateGenericPopup(descriptor);
		}

		public Popup<Unit> CreateAllGiftsAreSend(PopupTextDescriptor descriptor)
		{
			return CreateGenericPopup(descriptor);
		}

		public Popup<Unit> CreateErrorPopup()
		{
			return CreateGenericPopup(new PopupTextDescriptor("Oopsy Daisy!", "An error occurred.", "OK"));
		}

		public Popup<Unit> CreateAlreadyCollectedPopup()
		{
			return CreateGenericPopup(new PopupTextDescriptor("Aw, Shucks!", "The gift was already collected.", "OK"));
		}

		public Popup<Unit> CreateCollectLimitPopup()
		{
			var popup = _uiFactory.CreateAndInitialize<Generic>();
			var popupContract = new PopupContract<Unit>(popup);

			var linesWithColors = new[]
			{
				new ColoredString("You have collected all the Free Coin Gifts possible for one day!", TextColor.Yellow),
				new ColoredString("Please try again tomorrow.", TextColor.White)
			};

			// Unlike CreateGenericPopup, the body here is colored lines and the button is a
			// GenericButtonResult<Unit>.
			var parameters = _showGenericPopupCommand.GenerateConstructionParemeterInfo(popupContract, "Lucky You!", linesWithColors, new[]{new GenericButtonResult<Unit>("OK")});
			popup.WithData(parameters);
			return popupContract;
		}

		public void SetAccessToken(SF.Common.SocialNetwork.SocialNetworkUserInfo session)
		{
			// A null session sets AccessToken to null through the null-conditional access instead
			// of throwing. The member is static, so the value is shared by every instance.
			BRITEVEX.Shared.Facebook.FacebookData.AccessToken = session?.AccessToken;
		}
	}
}
