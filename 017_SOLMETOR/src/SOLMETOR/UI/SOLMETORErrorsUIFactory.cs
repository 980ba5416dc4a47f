/*
 * Builds the error popups of IErrorsUIFactory from two views. Generic views get their texts and
 * buttons from ShowGenericPopupCommand construction parameters. Error views are set up through
 * their mode and OK-button methods, and their OK command closes the contract with Unit.Nothing.
 * Each method returns a PopupContract<Unit> that wraps the new view.
 */
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using UI.Common;
using SOLMETOR.Areas.Generic;
using BRITEVEX.Shared.UI;
using Evtero;
using BRITEVEX.Shared.Login;

namespace SOLMETOR.UI
{
	public class SOLMETORErrorsUIFactory : IErrorsUIFactory
	{
		readonly UIFactory _uiFactory;
		readonly CommandFactory _commandFactory;

		public SOLMETORErrorsUIFactory(UIFactory uiFactory, CommandFactory commandFactory)
		{
			this._uiFactory = uiFactory;
			this._commandFactory = commandFactory;
		}

		public Popup<Unit> CreateAndInitialize_GenericErrorPopup_WithText(PopupTextDescriptor textDescriptor)
		{
			return GeneratePopup(textDescriptor.Title, textDescriptor.Body, textDescriptor.ButtonName);
		}

		private Popup<Unit> GeneratePopup(string title, string body, string buttonName)
		{
			var popup = this._uiFactory.CreateAndInitialize<Generic>();
			var popupContract = new PopupContract<Unit>(popup);
			// The contract goes to the command together with the texts and a one-element button
			// array built from buttonName.
			var parameters = this._commandFactory.Get<ShowGenericPopupCommand<Unit>>().GenerateConstructionParemeterInfo(popupContract, title, body, new[] { buttonName });
			popup.WithData(parameters);
			return popupContract;
		}

		public Popup<Unit> CreateAchievedSendGiftsLimit()
		{
			var popup = this._uiFactory.CreateAndInitialize<Generic>();
			var popupContract = new PopupContract<Unit>(popup);

			var linesWithColors = new[]
			{
				new ColoredString("You have SENT all the Free Coin Gifts possible for one day!", TextColor.Yellow),
				new ColoredString("Please try again tomorrow.", TextColor.White)
			};
			// Here the body is two colored lines and the button is a GenericButtonResult<Unit>
			// instead of a plain label string.
			var parameters = _commandFactory.Get<ShowGenericPopupCommand<Unit>>().GenerateConstructionParemeterInfo(popupContract, "What a Giver!", linesWithColors, new[] { new GenericButtonResult<Unit>("OK") });
			popup.WithData(parameters);
			return popupContract;
		}

		public Popup<Unit> CreateErrorOccurredPopup(OkButtonType okButtonType = OkButtonType.Ok)
		{
			var popup = _uiFactory.CreateAndInitialize<Error>();
			popup.Mode_Mode2();
			// Any OkButtonType other than Reload or Lobby, including Ok, falls to the default OK
			// button.
			switch (okButtonType)
			{
				case OkButtonType.Reload:
					popup.OkBtn_UpReload();
					break;
				case OkButtonType.Lobby:
					popup.OkBtn_UpLobby();
					break;
				default:
					popup.OkBtn_Up();
					break;
			}
			var popupContract = new PopupContract<Unit>(popup);
			// The lambda captures popupContract, so the contract must exist before OkCommand is
			// set; pressing OK then completes that same contract.
			popup.OkCommand = () => popupContract.DoClose(Unit.Nothing);
			return popupContract;
		}

		public Popup<Unit> CreateConnectionLostPopup()
		{
			var popup = _uiFactory.CreateAndInitialize<Error>();
			popup.Mode_Mode3();
			popup.OkBtn_UpReload();
			var popupContract = new PopupContract<Unit>(popup);
			popup.OkCommand = () => popupContract.DoClose(Unit.Nothing);
			return popupContract;
		}
	}
}
