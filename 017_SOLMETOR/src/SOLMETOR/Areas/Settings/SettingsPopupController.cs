/*
 * Builds and runs the settings popup. OnInitialize creates the Settings control, fills it from the
 * session and the stored settings, and attaches a handler to each button. OnStart then shows the
 * control as a popup. Some handlers write a setting back and log an analytics path. Others open a
 * link or the update page. The rest end the controller early with a result for the caller: None
 * after a logout, PaymentPpagePopup, or InvitePopup. Throughout, a checkbox's Down state is the
 * inverse of its stored flag.
 */
using System;
using System.Collections.Generic;
using Communicator.Core;
using SOLMETOR.Areas.Generic;
using SOLMETOR.Areas.Social;
using DynamicConfig;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.Env;
using SF.Common.Network;
using SF.Common.UI;
using SF.Common.UI.Controls;
using BRITEVEX.Machines.Tournamania.Controllers;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.FbAppChecker;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.UI;
using UI.Common;

namespace SOLMETOR.Areas.Settings {
	public class SettingsPopupController : ControllerWithResultBase<SettingsResultType>
	{
		private readonly UIFactory _uiFactory;
		private readonly GameSession _gameSession;
		private readonly WebImageLoader _webImageLoader;
		private readonly IApplicationMarketplace _applicationMarketplace;
		private readonly RenvatraAnalytics _analytics;
		private readonly StandaloneAvatarProvider _standaloneAvatarProvider;
		private const string DisconnectPopupTitle = "Don't Go!";
		/// <summary>
		/// The first line uses default coloring and the second uses TextColor.Main.
		/// </summary>
		private static readonly IEnumerable<ColoredString> DisconnectPopupDescription = new ColoredString[] { new ColoredString("Are you sure you want to disconnect?"), new ColoredString("You'll miss out on bonuses, free gifts and fun with your friends!", TextColor.Main) };
		private const string NotificationsPopupTitle = "Vegas Downtown Slots Notifications";
		private static readonly IEnumerable<string> NotificationsPopupDescription = new string[] { "System notifications are disabled.", "Please enable them in order to receive messages." };

		private WebImageSceneObject _webImageSceneObject;
		private ShowGenericPopupCommand<YesNoPopupResult> _showGenericPopupCommand;
		private CommandFactory _commandFactory;
		private readonly GamerSettings _gamerSettings;
		private readonly AppSettings _appSettings;
		private readonly IOverlayFactory _overlayFactory;
		private readonly AppEventAggregator _appEventAggregator;
		private readonly IDynamicConfig _dynamicConfig;
		private readonly IBrowser _browser;
		private readonly IFacebookAppChecker _facebookAppChecker;

		/// <summary>
		/// Null until OnInitialize runs. OnStart shows this control, so initialization has to
		/// happen before start.
		/// </summary>
		private global::UI.Common.Settings _control;

		public SettingsPopupController(UIFactory uiFactory, GameSession gameSession, WebImageLoader webImageLoader, IApplicationMarketplace applicationMarketplace, RenvatraAnalytics analytics, StandaloneAvatarProvider standaloneAvatarProvider, CommandFactory commandFactory, GamerSettings gamerSettings, AppSettings appSettings, IOverlayFactory overlayFactory, AppEventAggregator appEventAggregator, IDynamicConfig dynamicConfig, IBrowser browser, IFacebookAppChecker facebookAppChecker)
		{
			_uiFactory = uiFactory;
			_gameSession = gameSession;
			_webImageLoader = webImageLoader;
			_applicationMarketplace = applicationMarketplace;
			_analytics = analytics;
			_standaloneAvatarProvider = standaloneAvatarProvider;
			_commandFactory = commandFactory;
			_gamerSettings = gamerSettings;
			_appSettings = appSettings;
			_overlayFactory = overlayFactory;
			_appEventAggregator = appEventAggregator;
			_dynamicConfig = dynamicConfig;
			_browser = browser;
			_facebookAppChecker = facebookAppChecker;
		}

		protected override void OnInitialize()
		{
			_control = _uiFactory.CreateAndInitialize<global::UI.Common.Settings>();
			_showGenericPopupCommand = _commandFactory.Get<ShowGenericPopupCommand<YesNoPopupResult>>();

            // Down means off. For example, ScreenLockDuringAutospin true gives Down false, so the
            // box shows unpressed.
            _control.ScreenLockCheckbox.Down = !_gamerSettings.ScreenLockDuringAutospin.Value;
            _control.NotificationCheckbox.Down = !_appSettings.NotificationsEnabled.Value;

			_webImageSceneObject = new WebImageSceneObject(this._control.Game, _webImageLoader, true);
			_control.UserAva.AddChild(_webImageSceneObject);

			// Facebook logins get a profile avatar sized to the avatar slot and the full name.
			// Other modes show the login element and a stock avatar from the provider.
			if (_gameSession.LoginMode == LoginMode.Facebook) {
				_webImageSceneObject.Url = _gameSession.SocialNetworkProfile.GetAvatarUri(_control.UserAva.Size);
				_control.NameText = string.Format("{0} {1}", _gameSession.FirstName, _gameSession.LastName);
			}
			else {
				_control.ModeElement_ShowLogin();
				_webImageSceneObject.NormalSpriteRenderer.SpriteFrameSheet = _standaloneAvatarProvider.LoadAvatar(99);
			}

			_control.SignoutCommand += async () => {
				PlayBtnClickSound();
				var popup = await
					_showGenericPopupCommand.Execute(ViewContext, StopToken, DisconnectPopupTitle,
						DisconnectPopupDescription,
						new GenericButtonResult<YesNoPopupResult>[] {
							new GenericButtonResult<YesNoPopupResult>("Yes", YesNoPopupResult.Yes),
							new GenericButtonResult<YesNoPopupResult>("No", YesNoPopupResult.No),
					},
					showBg: true,
					showCloseButton: true, showingBehavior: SF.Common.UI.ViewContext.ShowingBehaviorHelper.NoFadeSnapshotBackShowingWithHideBehavior);
				// Only a completed result equal to Yes logs out and closes settings with None. Any
				// other outcome leaves the popup open.
				if (popup.IsCompleted && popup.Result == YesNoPopupResult.Yes) {
					DispatchBubblingEvent(new SocialEvents.Logout());
					Complete(SettingsResultType.None);
				}
			};

			// Dispatches the same Logout event as sign-out, but skips the confirmation popup and
			// the click sound.
			_control.ConnectCommand += () => {
				DispatchBubblingEvent(new SocialEvents.Logout());
				Complete(SettingsResultType.None);
			};

			_control.ScreenLockCheckbox.Clicked += () => {
				PlayBtnClickSound();
				// Reads Down as it stands when Clicked fires and stores its inverse, keeping the
				// mapping set in OnInitialize. The path ends in "on" exactly when the value
				// written is true.
				_analytics.TrackUI("/settings/screen-lock/" + (!_control.ScreenLockCheckbox.Down ? "on" : "off"));
				_gamerSettings.ScreenLockDuringAutospin.Value = !_control.ScreenLockCheckbox.Down;
			};

			_control.NotificationCheckbox.Clicked += async () => {
				PlayBtnClickSound();
				_analytics.TrackUI("/settings/notifications/" + (!_control.NotificationCheckbox.Down ? "on" : "off"));
				_appSettings.NotificationsEnabled.Value = !_control.NotificationCheckbox.Down;

				// Only turning notifications off shows the notice popup, which is awaited with a
				// single OK button. Turning them on shows nothing.
				if (!_appSettings.NotificationsEnabled.Value) {

				    await
				        _commandFactory.Get<ShowGenericPopupCommand<Evtero.Unit>>()
				            .Execute(ViewContext, StopToken,
				                title: NotificationsPopupTitle, description: NotificationsPopupDescription,
				                buttons: new[] {
                                    new GenericButtonResult<Evtero.Unit>("OK")
                                },
                                showBg: true,
                                showCloseButton: true, showingBehavior: SF.Common.UI.ViewContext.ShowingBehaviorHelper.NoFadeSnapshotBackShowingWithHideBehavior);
				}
			};

			// Assigned with = rather than +=, so it replaces any earlier handler. Unlike most
			// buttons here, it plays no click sound before completing.
			_control.GetcoinsCommand = () => {
				Complete(SettingsResultType.PaymentPpagePopup);
			};

			// Non-Facebook users see the invite button disabled and untouchable. The handler below
			// is still attached to it.
			if (_gameSession.LoginMode != LoginMode.Facebook) {
				_control.InviteButton.IsTouchable = false;
				_control.InviteBtn_Dis();
			}
			else {
				_control.InviteBtn_Up();
			}
			_control.InviteCommand = () => {
				PlayBtnClickSound();

				Complete(SettingsResultType.InvitePopup);
			};

			_control.CommunityCommand = async () =>
			{
				PlayBtnClickSound();

				// Prefers the app link when the Facebook app is installed and falls back to the
				// web fan page otherwise. If the matching config key is missing, nothing opens.
				if (await _facebookAppChecker.IsAppInstalled()) {
					string fbAppUrl;
					if (_dynamicConfig.TryGet("links:fan_page_fb_app", out fbAppUrl)) {
						_browser.BrowseUri(fbAppUrl);
					}
				}
				else {
					string fbPageUrl;
					if (_dynamicConfig.TryGet("links:fan_page", out fbPageUrl)) {
						_browser.BrowseUri(fbPageUrl);
					}
				}
			};

            _control.UpgradeversionCommand = () => {
                PlayBtnClickSound();
                _applicationMarketplace.OpenUpdatePage();
            };

            // The upgrade button stays active only while the user info says an update is pending.
            if (!_gameSession.UserInfo.IsWaitingForUpdate) {
                _control.UpgradeVersionBtn.IsTouchable = false;
                _control.UpgradeVersionBtn_Dis();
            }
		}

		/// <summary>
		/// Each handler that plays a sound calls this, which pushes "spin_click" onto the UI sound
		/// stream.
		/// </summary>
		private void PlayBtnClickSound()
		{
			_appEventAggregator.UISound.OnNext("spin_click");
		}

		protected async override void OnStart()
		{
			// The await returns once the popup task finishes. The controller then completes with
			// None, which covers the case where no button chose another result.
			await this.CreateAndShowPopup(_overlayFactory, () => new PopupContract<Evtero.Unit>(_control));

			Complete(SettingsResultType.None);
		}

		protected override void OnStop()
		{
		}

		protected override void OnDispose()
		{
		}
	}
}
