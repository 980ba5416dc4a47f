/*
 * Builds the loading screen and the mandatory update popup. CreateAndInitializeLoadingScreen reads
 * two dynamic-config flags. custom_loading_ui:enabled goes to the StartScreen's external theme.
 * preloader:enabled decides whether a custom background is awaited before the screen is wrapped in
 * LoadingScreenClassicSlots.
 */
using System;
using BRITEVEX.Shared;
using BRITEVEX.Arena.Login.UI;
using UI.Start;
using System.Threading.Tasks;
using UI.Common;
using SF.Common.UI;
using BRITEVEX.Arena.Game;
using BRITEVEX.Arena.Login;
using SOLMETOR.Areas.EventTheme;
using BRITEVEX.Arena;
using SF.Common.Network;

namespace SOLMETOR.UI
{
	public class SOLMETORLoadingUI : ILoadingUI
	{
		private readonly UIFactory _uiFactory;
		private readonly CommandFactory _commandFactory;
		private readonly EventThemeService _eventThemeService;
		private readonly DynamicConfig.IDynamicConfig _dynamicConfig;
		private readonly Evtero.Game _game;
		private readonly WebImageLoader _webImageLoader;
		private readonly UriResolver _uriResolver;

		public SOLMETORLoadingUI(UIFactory uiFactory, CommandFactory commandFactory,
							EventThemeService eventThemeService,
							DynamicConfig.IDynamicConfig dynamicConfig,
							Evtero.Game game, WebImageLoader webImageLoader, UriResolver uriResolver)
		{
			this._uiFactory = uiFactory;
			this._commandFactory = commandFactory;
			this._eventThemeService = eventThemeService;
			this._dynamicConfig = dynamicConfig;
			this._game = game;
			this._webImageLoader = webImageLoader;
			this._uriResolver = uriResolver;
		}

		public async Task<LoadingScreenContract> CreateAndInitializeLoadingScreen()
		{
			var customLoadingUiEnabled = false;
			// TryGet's return value is ignored, so the screen uses whatever value TryGet writes to
			// the out variable.
			_dynamicConfig.TryGet("custom_loading_ui:enabled", out customLoadingUiEnabled);

			var screen = _uiFactory.Create<StartScreen>()
									.WithExternalTheme(_eventThemeService, customLoadingUiEnabled);


			var preloaderEnabled = false;
			_dynamicConfig.TryGet("preloader:enabled", out preloaderEnabled);

			if(preloaderEnabled)
			{
				// When the flag is on, the method waits for the background at the splash path
				// resolved with 720 before it returns the screen.
				await screen.CustomLoadingContainer.WithCustomBackground(_uriResolver.ResolveSplashBgPath(720), _game, _webImageLoader);				
			}

			return new LoadingScreenClassicSlots(screen);
		}

		public Popup<bool> CreateAndInitialize_RenvatraUpdateAvailablePopupAsMandatory()
		{
			var popup = this._uiFactory.CreateAndInitialize<UpdateRequired>();
			popup.Mode_Required0();
			var popupContract = new GenericPopupContract<bool>(popup);
			// OK closes with true. The close command that GenericPopupContract sets closes with
			// default(bool), which is false, so the two results can be told apart.
			popup.OkCommand = () => popupContract.DoClose(true);
			return popupContract;
		}
	}
}
