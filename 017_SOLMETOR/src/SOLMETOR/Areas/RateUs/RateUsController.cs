/*
 * Runs the rate-us flow once per start. It may first show the like-us prompt, then the rating
 * popup, then collect a reward for the chosen rating and show a follow-up popup. Each outcome is
 * recorded on the rate-us or like-us service as a wait mode, and analytics events go out along the
 * way. The constructor reads tunables from dynamic config. OnStart drives the whole flow and ends
 * it through Complete, and ShowLikeUsPopop and CreateSupportUrl are helpers it calls. Failures in
 * the main flow are caught, logged and turned into a Close result.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using SOLMETOR.Areas.LikeUs;
using Communicator.Core;
using Core;
using DynamicConfig;
using Ext.Popups.RateUs;
using Evtero;
using Evtero.Ext;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.EventStreaming;
using SF.Common.Env;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.RateUs;
using BRITEVEX.Shared.LikeUs;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.FbAppChecker;
using Ext;
using BRITEVEX.Shared.Server.Model;
using UriQueryBuilder = Facebook.Common.UriQueryBuilder;

namespace SOLMETOR.Areas.RateUs
{
	public class RateUsController : ControllerWithResultBase<RateUsResult>
	{
		/// <summary>
		/// When true, the like-us check runs even if a rate reason was found, so the like prompt
		/// can pre-empt the rate prompt.
		/// </summary>
		public bool ForceLikeUs { get; set; }

		private readonly ShowRateUsPopupCommand _showRateUsPopupCommand;
		private readonly ShowLikeUsPopupCommand _showLikeUsPopupCommand;
		private readonly IDynamicConfig _dynamicConfig;
		private readonly IRateUsService _rateUsService;
		private readonly ILikeUsService _likeUsService;
		private readonly GameSession _gameSession;
		private readonly IBrowser _browser;
		private readonly IDeviceInfo _deviceInfo;
		private readonly AppSettings _appSettings;
		private readonly UIFactory _uiFactory;
		private readonly LobbyApi _lobbyApi;
		private readonly IApplicationMarketplace _applicationMarketplace;
		private readonly IEventStreaming _eventStreaming;
		private readonly IFacebookAppChecker _facebookAppChecker;

		/// <summary>
		/// Default threshold, replaced by config in the constructor. It is compared with the last
		/// two digits of the user ID to pick the follow-up popup variant for high ratings.
		/// </summary>
		private readonly int _pleaseRateUsPopupPercentage = 50;
		/// <summary>
		/// Web fallback used when config has no "links:fan_page" entry.
		/// </summary>
		private readonly string _likeusOnFacebookUrl = "https://www.facebook.com/ExampleSlotsPage?sk=wall";
		/// <summary>
		/// App-scheme fallback used when the Facebook app is installed and config has no
		/// "links:fan_page_fb_app" entry.
		/// </summary>
		private readonly string _likeusOnFacebookUrlFbApp = "fb://page?id=000000000000000";

		public RateUsController(
			CommandFactory commandFactory,
			IDynamicConfig dynamicConfig,
			IRateUsService rateUsService,
			ILikeUsService likeUsService,
			GameSession gameSession,
			IBrowser browser,
			IDeviceInfo deviceInfo,
			AppSettings appSettings,
			UIFactory uiFactory,
			LobbyApi lobbyApi,
			IApplicationMarketplace applicationMarketplace,
			IEventStreaming eventStreaming,
			IFacebookAppChecker facebookAppChecker
		)
		{
			_showRateUsPopupCommand = commandFactory.Get<ShowRateUsPopupCommand>();
			_showLikeUsPopupCommand = commandFactory.Get<ShowLikeUsPopupCommand>();
			_dynamicConfig = dynamicConfig;
			_rateUsService = rateUsService;
			_likeUsService = likeUsService;
			_gameSession = gameSession;
			_browser = browser;
			_deviceInfo = deviceInfo;
			_appSettings = appSettings;
			_uiFactory = uiFactory;
			_lobbyApi = lobbyApi;
			_applicationMarketplace = applicationMarketplace;
			_eventStreaming = eventStreaming;
			_facebookAppChecker = facebookAppChecker;

			int pleaseRateUsPopupPercentage;
			// If the key is absent or cannot be read as an int, the default of 50 stays.
			if (_dynamicConfig.TryGet("rate_us:please_rate_us_popup_percentage", out pleaseRateUsPopupPercentage))
			{
				_pleaseRateUsPopupPercentage = pleaseRateUsPopupPercentage;
			}
		}

		protected override void OnInitialize() { }

		/// <summary>
		/// Returns None only when the saved like flag is already set. OnStart reads None as
		/// "nothing was shown" and may go on to the rate popup. Every other result, including a
		/// failure to show the popup (mapped to Close), ends the flow there.
		/// </summary>
		private async Task<LikeUsResult> ShowLikeUsPopop()
		{
			try
			{
				// A nonzero saved value means the like was already recorded, and it is set to 1 by
				// the AlreadyLiked branch below. If reading it fails, only a warning is logged and
				// the popup is shown anyway.
				int mode = await _lobbyApi.DataSaverGet("LIKE_US_FB");

				if (mode != 0)
				{
					_likeUsService.Wait(BRITEVEX.Shared.LikeUs.WaitMode.Forever);
					return LikeUsResult.None;
				}
			}
			catch
			{
				Log.Warn("Couldn't load like us shared data");
			}

			OperationResult<LikeUsResult> popupResult = await _showLikeUsPopupCommand.Execute(ViewContext, StopToken);

			if (popupResult.IsCompleted)
			{
				switch (popupResult.Result)
				{
					case LikeUsResult.Like:
						// Like us popup was closed because Facebook Like clicked
						_likeUsService.Wait(BRITEVEX.Shared.LikeUs.WaitMode.Forever);

						// The installed app decides whether the app-scheme link or the web link is
						// opened. Config links win over the hard-coded fallbacks.
						bool isExistFacebookApp = await _facebookAppChecker.IsAppInstalled();

						string likeUsUrl;
						if (isExistFacebookApp)
						{
							if (_dynamicConfig.TryGet("links:fan_page_fb_app", out likeUsUrl))
							{
								_browser.BrowseUri(likeUsUrl);
							}
							else
							{
								_browser.BrowseUri(_likeusOnFacebookUrlFbApp);
							}
						}
						else
						{
							if (_dynamicConfig.TryGet("links:fan_page", out likeUsUrl))
							{
								_browser.BrowseUri(likeUsUrl);
							}
							else
							{
								_browser.BrowseUri(_likeusOnFacebookUrl);
							}
						}
						break;
					case LikeUsResult.AlreadyLiked:
						_likeUsService.Wait(BRITEVEX.Shared.LikeUs.WaitMode.Forever);

						try
						{
							// Persisting the flag makes later calls stop at the mode check above
							// without showing the popup.
							await _lobbyApi.DataSaverPost("LIKE_US_FB", 1);
						}
						catch
						{
							Log.Warn("Couldn't upload like us shared data");
						}
						break;
					case LikeUsResult.Close:
						_likeUsService.Wait(BRITEVEX.Shared.LikeUs.WaitMode.ButRateUs); // "No" pressed!
						break;
				}

				return popupResult.Result;
			}
			else
			{
				// A failed popup still sets a ButRateUs wait and reports Close, so OnStart ends
				// the flow instead of going on to the rate popup.
				_likeUsService.Wait(BRITEVEX.Shared.LikeUs.WaitMode.ButRateUs); // failed to show popup, wait
				return LikeUsResult.Close;
			}
		}

		protected override async void OnStart()
		{
			try
			{
				// The rate-us service is asked only when the user's status is Available. Otherwise
				// the reason is None and only the like-us path can show anything.
				RateUsReason reason = _gameSession.UserInfo.RateUsStatus == RateUsStatusStatus.Available
					                      ? await _rateUsService.CanShowRateUs()
					                      : RateUsReason.None;

				// The like prompt can run before the rate prompt. When it shows something,
				// Complete(Close) is called here and the flow ends.
				if (ForceLikeUs || reason == RateUsReason.None)
				{
					LikeUsReason likeUsReason = await _likeUsService.CanShowLikeUs();
					if (likeUsReason != LikeUsReason.None)
					{
						LikeUsResult likeUsResult = await ShowLikeUsPopop();
						if (likeUsResult != LikeUsResult.None)
						{
							Complete(RateUsResult.Close);
							return;
						}
					}
				}

				// Without a rate reason the controller completes with None.
				if (reason == RateUsReason.None)
				{
					Complete(RateUsResult.None);
					return;
				}

				// Impression events are sent only when the rate popup is about to be shown.
				_eventStreaming.SendEvent(new RuImpressionSuccessEvent());
				_eventStreaming.SendEvent(new RuTriggerTypeDescEvent(reason));

				OperationResult<RateUsResult> result = await _showRateUsPopupCommand.Execute(ViewContext, StopToken);

				if (result.IsCompleted)
				{
					CollectRateUsRewardResponse collectResponse = null;
					// Results at or below HighMark earn a reward when Gifts is enabled. The flag
					// passed is true only for results at or below MiddleMark.
					if (result.Result <= RateUsResult.HighMark)
					{
						if (_gameSession.IsFeatureEnabled(GameFeature.Gifts))
						{
							try
							{
								collectResponse = await _lobbyApi.CollectRateUsRewardBonus(result.Result <= RateUsResult.MiddleMark);
								_eventStreaming.SendEvent(new RuUserActionStarsEvent(result.Result, collectResponse.rewardAmount));
							}
							catch (BadResponseException)
							{
								_eventStreaming.SendEvent(new RuUserActionStarsEvent(result.Result, 0));
							}
						}
						else
						{
							_eventStreaming.SendEvent(new RuUserActionStarsEvent(result.Result, 0));
						}
					}

					if (result.Result <= RateUsResult.MiddleMark)
					{
						// Ratings at or below MiddleMark end with a retry-later wait and the
						// HereCoins popup, which offers a contact link.
						_rateUsService.RateUs(BRITEVEX.Shared.RateUs.WaitMode.End_ButRetryLater);

						var along = _uiFactory.CreateAndInitialize<HereCoins>();
						if (collectResponse != null)
						{
							along.Mode_St0();
							along.DataModel.coins = collectResponse.rewardAmount.ToCommaSeparatedString();
						}
						else
						{
							along.Mode_St1();
						}
						var popup = new PopupContract<Unit>(along);
						along.CloseCommand += () =>
						{
							_eventStreaming.SendEvent(new RuAfterRateActionPressEvent("X"));
							popup.DoClose(Unit.Nothing);
						};
						along.ContactCommand += () =>
						{
							_eventStreaming.SendEvent(new RuAfterRateActionPressEvent("Contact Us"));
							string url;
							// If no complaint URL is configured, the contact button does nothing
							// and the popup stays open.
							if (_dynamicConfig.TryGet("links:low_rate_complain_url", out url))
							{
								_browser.BrowseUri(CreateSupportUrl(url));
								popup.DoClose(Unit.Nothing);
							}
						};
						_eventStreaming.SendEvent(new RuAfterRateActionGetEvent("Contact Us"));
						await ViewContext.Show(popup, StopToken);
						// The popup is disposed only when the flow was not cancelled while it was
						// showing.
						if (!StopToken.IsCancellationRequested)
						{
							popup.Dispose();
						}
					}
					else if (result.Result <= RateUsResult.HighMark)
					{
						var along = _uiFactory.CreateAndInitialize<KindFeedback>();
						// Standalone mobile clients end the rate-us cycle for good on a high
						// rating. All other clients may be asked again later.
						if (_gameSession.Session.ClientType == ClientType.AndroidSA ||
							_gameSession.Session.ClientType == ClientType.AndroidAmazonSA ||
							_gameSession.Session.ClientType == ClientType.IOSSA ||
							_gameSession.Session.ClientType == ClientType.IOSAppStoreSA)
						{
							_rateUsService.RateUs(BRITEVEX.Shared.RateUs.WaitMode.End);
						}
						else
						{
							_rateUsService.RateUs(BRITEVEX.Shared.RateUs.WaitMode.End_ButRetryLater);
						}
						// The last two digits of the user ID split users into buckets. For
						// example, with UserId "12345" the digits are "45", and 45 < 50 gives the
						// Please Rate Us variant. IDs of length 2 or less give an empty string,
						// which always picks that variant.
						string userIds = _gameSession.Session.UserId.Length > 2 ? _gameSession.Session.UserId.Substring(_gameSession.Session.UserId.Length - 2) : string.Empty;
						if (userIds.Length == 0 || int.Parse(userIds) < _pleaseRateUsPopupPercentage)
						{
							_eventStreaming.SendEvent(new RuAfterRateActionGetEvent("Please Rate Us"));
							if (collectResponse != null)
							{
								along.Mode_St3();
								along.DataModel.coins = collectResponse.rewardAmount.ToCommaSeparatedString();
							}
							else
							{
								along.Mode_St0();
							}
						}
						else
						{
							_eventStreaming.SendEvent(new RuAfterRateActionGetEvent("Spread The Love"));
							if (collectResponse != null)
							{
								along.Mode_St2();
								along.DataModel.coins = collectResponse.rewardAmount.ToCommaSeparatedString();
							}
							else
							{
								along.Mode_St1();
							}
						}
						var popup = new PopupContract<Unit>(along);
						along.CloseCommand += () =>
						{
							_eventStreaming.SendEvent(new RuAfterRateActionPressEvent("X"));
							popup.DoClose(Unit.Nothing);
						};
						// The Rate and Spread buttons both open the marketplace rating page and
						// differ only in the event label they send.
						along.RateCommand += () =>
						{
							_eventStreaming.SendEvent(new RuAfterRateActionPressEvent("Please Rate Us"));
							_applicationMarketplace.OpenRatePage();
							popup.DoClose(Unit.Nothing);
						};
						along.SpreadCommand += () =>
						{
							_eventStreaming.SendEvent(new RuAfterRateActionPressEvent("Spread The Love"));
							_applicationMarketplace.OpenRatePage();
							popup.DoClose(Unit.Nothing);
						};
						await ViewContext.Show(popup, StopToken);
						if (!StopToken.IsCancellationRequested)
						{
							popup.Dispose();
						}
					}
					else if (result.Result == RateUsResult.Close)
					{
						_rateUsService.RateUs(BRITEVEX.Shared.RateUs.WaitMode.End_ButMayRetry);
						_eventStreaming.SendEvent(new RuUserActionCloseMainEvent());
					}

					// The server-returned balance is applied after the follow-up popup closes and
					// before the controller completes.
					if (collectResponse != null)
					{
						_gameSession.Balance = collectResponse.userBalance;
					}
					Complete(result.Result);
					collectResponse = null;
				}
				else
				{
					_rateUsService.RateUs(BRITEVEX.Shared.RateUs.WaitMode.End_ButMayRetry);
					Complete(RateUsResult.Close);
				}
			}
			catch (Exception e)
			{
				Log.Warn("Failed to handle rate us", e);
				_eventStreaming.SendEvent(new RuAfterRateImpressionFailEvent());
				_rateUsService.RateUs(BRITEVEX.Shared.RateUs.WaitMode.End_ButMayRetry);
				Complete(RateUsResult.Close);
			}
		}

		protected override void OnStop() { }

		protected override void OnDispose() { }

		/// <summary>
		/// Builds the support link from the configured base URL by appending device, session and
		/// app details as query arguments. Profile fields are added only in social-network login
		/// mode with a loaded profile.
		/// </summary>
		private string CreateSupportUrl(string baseUrl)
		{
			var sn = _gameSession.LoginMode == LoginMode.SocialNetwork;
			SocialNetworkUserInfo profile = _gameSession.SocialNetworkProfile;

			var builder = new UriQueryBuilder(baseUrl);

			builder.AppendArgument("platform_id", (int) _deviceInfo.ServerPlatformType);
			if (sn && profile != null)
			{
				builder.AppendArgument("user_name", profile.FirstName + " " + profile.LastName);
				builder.AppendArgument("sn_id", profile.Id);
				builder.AppendArgument("email", profile.Email);
			}
			if (_deviceInfo.PlatformType == PlatformType.iOS)
			{
				// On iOS these three keys are appended with null values rather than omitted.
				builder.AppendArgument("mac_address", (string) null);
				builder.AppendArgument("id_for_vendor", (string) null);
				builder.AppendArgument("o_uid", (string) null);
			}

			builder.AppendArgument("guid", _appSettings.Guid.Value);
			builder.AppendArgument("app_mode", sn ? "sn" : "sa");
			builder.AppendArgument("lang", "en");
			builder.AppendArgument("user_id", _gameSession.Session.UserId);
			builder.AppendArgument("session_id", _gameSession.Session.SessionId);
			builder.AppendArgument("os_version", _deviceInfo.OsVersion);
			builder.AppendArgument("platform_name", _deviceInfo.ServerPlatformName);
			builder.AppendArgument("device_model", _deviceInfo.DeviceName);
			builder.AppendArgument("app_version", _deviceInfo.ApplicationVersion);
			// The client type sent depends on login mode: the social-network type in sn mode, the
			// standalone type otherwise.
			builder.AppendArgument("client_type_id", (int) (sn
				                                                ? _deviceInfo.SocialNetworkClientType
				                                                : _deviceInfo.StandaloneClientType));
			builder.AppendArgument("country", CultureInfo.CurrentCulture.GetTwoLetterCountryName());
			// Uses device local time in "yyyy-MM-dd_HH:mm" form, for example 2024-03-05_14:07.
			builder.AppendArgument("send_time", DateTime.Now.ToString("yyyy-MM-dd_HH:mm"));
			builder.AppendArgument("device_type", _deviceInfo.HardwareDeviceType.ToString().ToLowerInvariant());
			builder.AppendArgument("udid", _deviceInfo.DeviceUniqueIdentifier);

			return builder.ToString();
		}
	}
}
