/*
 * Supplies the login-flow UI: the start screen wrapped as LoginScreenClassicSlots, a yes/no
 * notifications prompt, an update popup and a login error popup. Each popup comes back as a
 * contract. Generic views get their texts and buttons from ShowGenericPopupCommand construction
 * parameters. The UpdateRequired view is wired directly through its OK command. The
 * connection-lost popup is delegated to the injected IErrorsUIFactory.
 */
using BRITEVEX.Shared;
using BRITEVEX.Arena.Login.UI;
using BRITEVEX.Arena.Login;
using UI.Start;
using UI.Common;
using SF.Common.UI;
using SOLMETOR.Areas.Generic;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.UI;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common;
using Evtero;
using SOLMETOR.Areas.EventTheme;
using DynamicConfig;
using SF.Common.Network;

namespace SOLMETOR.UI
{
	public class SOLMETORLoginControllerUI : ILoginControllerUI
	{
		readonly UIFactory _uiFactory;
		readonly CommandFactory _commandFactory;
		readonly IErrorsUIFactory _errorsUIFactory;
		private readonly EventThemeService _eventThemeService;
		private readonly IDynamicConfig _dynamicConfig;
		private readonly WebImageLoader _webImageLoader;
		private readonly Evtero.Game _game;
		private readonly UriResolver _uriResolver;

		public SOLMETORLoginControllerUI(UIFactory uiFactory, CommandFactory commandFactory,
									IErrorsUIFactory errorsUIFactory,
									EventThemeService eventThemeService, IDynamicConfig dynamicConfig, WebImageLoader webImageLoader,
									Evtero.Game game, UriResolver uriResolver)
		{
			_uiFactory = uiFactory;
			_commandFactory = commandFactory;
			_errorsUIFactory = errorsUIFactory;
			_eventThemeService = eventThemeService;
			_dynamicConfig = dynamicConfig;
			_webImageLoader = webImageLoader;
			_game = game;
			_uriResolver = uriResolver;
		}

		public LoginScreenContract CreateLoginScreen()
		{
			var customLoadingUiEnabled = false;
			_dynamicConfig.TryGet("custom_loading_ui:enabled", out customLoadingUiEnabled);

			// Unlike the loading UI, this screen comes from CreateAndInitialize rather than
			// Create, and no preloader background is applied.
			var screen = _uiFactory.CreateAndInitialize<StartScreen>()
									.WithExternalTheme(_eventThemeService,						
			customLoadingUiEnabled);

			return new LoginScreenClassicSlots(screen);
		}

		public Popup<YesNoPopupResult> CreateAllowNotificationsPopup()
		{
			var popup = _uiFactory.CreateAndInitialize<Generic>();
			var popupContract = new PopupContract<YesNoPopupResult>(popup);
			// Each GenericButtonResult pairs a label with its YesNoPopupResult, so the two buttons
			// map to Yes and No.
			var parameters = _commandFactory.Get<ShowGenericPopupCommand<YesNoPopupResult>>()
				.GenerateConstructionParemeterInfo(popupContract, "Allow Notifications", new[] { "Do you want updates and reminders", "to collect your Vegas Downtown Slots Bonus?" },
				new[] { new GenericButtonResult<YesNoPopupResult>("YES", YesNoPopupResult.Yes), new GenericButtonResult<YesNoPopupResult>("NO", YesNoPopupResult.No) });
			popup.WithData(parameters);
			return popupContract;
		}

		public Popup<Unit> CreateConnectionLostPopup()
		{
			return _errorsUIFactory.CreateConnectionLostPopup();
		}

		public Popup<bool> CreateUpdateAvailablePopup()
		{
			var popup = this._uiFactory.CreateAndInitialize<UpdateRequired>();
			popup.Mode_Required0();
			var popupContract = new GenericPopupContract<bool>(popup);
			// OK closes with true, while the close command set by GenericPopupContract closes with
			// false, so the result separates OK from closing.
			popup.OkCommand = () => popupContract.DoClose(true);
			return popupContract;
		}

		public Popup<bool> CreateOptionalUpdateAvailablePopup()
		{		
			// The optional variant reuses the mandatory popup, so both return the same
			// UpdateRequired view in Mode_Required0.
			return CreateUpdateAvailablePopup();
		}

		public SF.Common.UI.Popup<GenericPopupResult> CreateErrorPopup()
		{
			var popup = _uiFactory.CreateAndInitialize<Generic>();
			var popupContract = new PopupContract<GenericPopupResult>(popup);
			// The body is two fixed lines, and the single OK button carries GenericPopupResult.Ok
			// as its result value.
			var parameters = _commandFactory.Get<ShowGenericPopupCommand<GenericPopupResult>>().GenerateConstructionParemeterInfo(popupContract, "Oops!", new[] { "Something went wrong during login.", "Please try again!" }, new[] { new GenericButtonResult<GenericPopupResult>("OK", GenericPopupResult.Ok) });
			popup.WithData(parameters);
			return popupContract;
		}
	}
}
