/*
 * Builds the popups used during machine play. Most are Generic views wrapped in a PopupContract
 * and filled through ShowGenericPopupCommand. The multiple-platforms popup uses the Error view
 * closed by its OK command. The connection-lost popup comes from the injected IErrorsUIFactory.
 * Bonus and API error texts flow through ShowErrorOnBonusAndApiException, which falls back to the
 * static Desc descriptor.
 */
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using SF.Common.UI;
using UI.Common;
using BRITEVEX.Shared.Common.Views;
using SOLMETOR.Areas.Generic;
using BRITEVEX.Shared.UI;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Login;
using Evtero;

namespace SOLMETOR.UI
{
	public class SOLMETORMachinesUIFactory : IMachinesExecutionUIFactory
	{
		private readonly UIFactory _uiFactory;
		private readonly CommandFactory _commandFactory;
		private readonly IErrorsUIFactory _errorsUIFactory;

		public SOLMETORMachinesUIFactory(UIFactory uiFactory, CommandFactory commandFactory, IErrorsUIFactory errorsUIFactory)
		{
			this._uiFactory = uiFactory;
			this._commandFactory = commandFactory;
			this._errorsUIFactory = errorsUIFactory;
		}

		#region IMachinesExecutionUIFactory implementation

		public SF.Common.UI.Popup<Unit> ShowErrorOnConnectionLostInBonus()
		{
			return _errorsUIFactory.CreateConnectionLostPopup();
		}

		public Popup<GenericPopupResult> ShowBonusRestore(string btn, string title, params string[] lines)
		{
			var popup = _uiFactory.CreateAndInitialize<Generic>();
			var popupContract = new PopupContract<GenericPopupResult>(popup);
			// The lines array becomes the body and btn the only button. That button is built
			// without a result value, unlike the ones given GenericPopupResult.Ok elsewhere.
			var parameters = this._commandFactory.Get<ShowGenericPopupCommand<GenericPopupResult>>().GenerateConstructionParemeterInfo(popupContract, title, lines,
				new[] { new GenericButtonResult<GenericPopupResult>(btn) });
			popup.WithData(parameters);
			return popupContract;
		}

		public SF.Common.UI.Popup<Unit> CreateMachineLockedPopup()
		{
			var popup = this._uiFactory.CreateAndInitialize<Generic>();
			var popupContract = new PopupContract<Unit>(popup);
			var parameters = this._commandFactory.Get<ShowGenericPopupCommand<Unit>>().GenerateConstructionParemeterInfo(popupContract, "Oops", "YOU MAY NOT PLAY THIS GAME.", new[] { "OK" });
			popup.WithData(parameters);
			return popupContract;
		}

		public SF.Common.UI.Popup<Unit> CreateAndInitialize_MultiplePlatformsPopup_PlayingAround()
		{
			var popup = _uiFactory.CreateAndInitialize<global::UI.Common.Error>();
			popup.Mode_MultiplePlatforms();
			var popupContract = new PopupContract<Unit>(popup);
			popup.OkCommand = () => popupContract.DoClose(Unit.Nothing);
			return popupContract;
		}

		/// <summary>
		/// One static descriptor is shared by all instances. It serves as the null fallback and is
		/// also used by ShowCommonErrorOnBonusAndApiException. Its body contains a CRLF line break.
		/// </summary>
		private static readonly BRITEVEX.Shared.Common.PopupTextDescriptor Desc = new BRITEVEX.Shared.Common.PopupTextDescriptor("Oops", "Something bad happened during processing your request.\r\nPlease try again later.", "OK");

		public SF.Common.UI.Popup<Unit> ShowErrorOnBonusAndApiException(BRITEVEX.Shared.Common.PopupTextDescriptor desc)
		{
			// A null descriptor is replaced by Desc, so CreateOopsPopup(null) shows the default
			// texts instead of throwing on desc.Title.
			desc = desc ?? Desc;
			var popup = _uiFactory.CreateAndInitialize<Generic>();
			var popupContract = new PopupContract<Unit>(popup);
			var parameters = this._commandFactory.Get<ShowGenericPopupCommand<Unit>>().GenerateConstructionParemeterInfo(popupContract, desc.Title, desc.Body, new[] { desc.ButtonName });
			popup.WithData(parameters);
			return popupContract;
		}

		public SF.Common.UI.Popup<Unit> ShowCommonErrorOnBonusAndApiException()
		{
			// Passing Desc directly gives the same popup as passing null.
			return ShowErrorOnBonusAndApiException(Desc);
		}

		public SF.Common.UI.Popup<Unit> CreateOopsPopup(PopupTextDescriptor descriptor)
		{
			return ShowErrorOnBonusAndApiException(descriptor);
		}
		#endregion
	}
}
