/*
 * Supplies the social-network login error popup: a Generic view wrapped in a PopupContract<Unit>
 * and filled through ShowGenericPopupCommand with fixed texts and one OK button.
 */
using BRITEVEX.Shared;
using BRITEVEX.Shared.Login;
using UI.Common;
using SF.Common.UI;
using SOLMETOR.Areas.Generic;
using BRITEVEX.Shared.UI;
using Evtero;

namespace SOLMETOR.UI
{
	public class SOLMETORSocialNetworkLoginControllerUI : ISocialNetworkLoginControllerUI
	{
		readonly UIFactory _uiFactory;
		readonly CommandFactory _commandFactory;

		public SOLMETORSocialNetworkLoginControllerUI(UIFactory uiFactory, CommandFactory commandFactory)
		{
			_uiFactory = uiFactory;
			_commandFactory = commandFactory;
		}

		public SF.Common.UI.Popup<Unit> CreateFacebookErrorPopup()
		{
			var popup = _uiFactory.CreateAndInitialize<Generic>();
			var popupContract = new PopupContract<Unit>(popup);
			// The body breaks with a plain \n, and the button is given as a label string rather
			// than a GenericButtonResult.
			var parameters = _commandFactory.Get<ShowGenericPopupCommand<Unit>>().GenerateConstructionParemeterInfo(popupContract, "Oops!", "Something went wrong during login.\nPlease try again!", new[] { "OK" });
			popup.WithData(parameters);
			return popupContract;
		}
	}
}
