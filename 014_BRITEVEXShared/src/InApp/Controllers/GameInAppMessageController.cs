/*
 * Fetches the user's messages from the lobby API, shows the first forced one as a full-image
 * popup, records it as seen and then completes. Separate loading overlays cover the message fetch
 * and the image download. The popup is awaited, so the last-seen update runs only after it closes.
 */
using System;
using System.IO;
using System.Linq;

using Core;
using Core.Async;

using Evtero;
using Evtero.Events;

using SF.Common.Controllers.Infra;
using SF.Common.Network;
using SF.Common.Screen;

using BRITEVEX.Shared.API;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.InApp.Views;

namespace BRITEVEX.Shared.InApp.Controllers
{
	public class GameInAppMessageController : ControllerWithResultBase
	{
		static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("GameInAppMessageController");

		readonly Game _game;

		readonly LobbyApi _lobbyApi;

		readonly IOverlayFactory _loadingOverlayFactory;

		readonly UIFactory _uiFactory;

		readonly WebImageLoader _webImageLoader;

		readonly ScreenManager _screenManager;

		public GameInAppMessageController(Game game, LobbyApi lobbyApi, IOverlayFactory loadingOverlayFactory,
			UIFactory uiFactory, WebImageLoader webImageLoader, ScreenManager screenManager)
		{
			_game = game;
			_lobbyApi = lobbyApi;
			_loadingOverlayFactory = loadingOverlayFactory;
			_uiFactory = uiFactory;
			_webImageLoader = webImageLoader;
			_screenManager = screenManager;
		}

		public override bool HasFastInitialization { get { return true; } }

		protected override void OnInitialize()
		{

		}

		protected override async void OnStart()
		{
			UserMessage messageData;

			using (_loadingOverlayFactory.Show(ViewContext))
			{
				UserMessage[] userMessages = await _lobbyApi.GetUserMessages();

				// Only the first Forced message is used; with none, messageData stays null and the
				// controller completes without showing anything.
				messageData = userMessages.FirstOrDefault(m => m.message_type_id == UserMessage.MessageType.Forced);

			}

			if (messageData != null)
			{
				Stream stream;

				using (_loadingOverlayFactory.Show(ViewContext))
				{
					// The image comes from a fixed URL, not from the message. The load is tied to
					// StopToken, so stopping the controller can cancel it.
					stream =
						await _webImageLoader.Load("http://images.example/inapp/message.jpg", StopToken, false);
				}

				await this.CreateAndShowPopup<InAppPopupResult>(_loadingOverlayFactory, () =>
				{
					var popup = _uiFactory.CreateAndInitialize<InAppPopup>();

					popup.StreamImageData = stream;
					// With CloseOnTap off, taps on the image do nothing and only the close button
					// dismisses the popup.
					popup.CloseOnTap = false;

					return popup;

				});

				// Only AppException is caught and logged, so a failed update still reaches
				// Complete; other exceptions escape OnStart.
				try
				{
					await _lobbyApi.UpdateLastSeenMessage(messageData.message_id);
				}
				catch (AppException e)
				{
					Log.Warn("Couldn't update last seen in-app message id to " +
							   messageData.message_id, e);
				}
			}

			Complete(Unit.Nothing);
		}

		protected override void OnStop()
		{

		}

		protected override void OnDispose()
		{

		}
	}
}
