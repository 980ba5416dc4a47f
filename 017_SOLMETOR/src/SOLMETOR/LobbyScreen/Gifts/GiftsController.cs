/*
 * Runs the lobby gifts popup. OnInitialize builds a GiftsPopup and subscribes to its events, and
 * each event handler sends free-spin coupons to friends, collects friend, reward, system or Lucy
 * gifts, or opens the invite, Facebook-connect and permission flows. Send and friend-collect calls
 * run through a layered chain of execution strategies. The chain retries while offline, shows
 * limit or error popups for API failures and turns any failure into a false result, so the success
 * branch runs only after the call finishes. The reward, system and Lucy handlers check the
 * server's daily count plus the locally recorded collects against MaxDaylyCollectedGifts before
 * the result animation plays. Sent and collected states are copied into _giftsModel so the list
 * rows can show them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SOLMETOR.Areas.Generic;
using SOLMETOR.Areas.Settings;
using SOLMETOR.LobbyScreen.Gifts;
using Core.Utils;
using Facebook;
using Evtero;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.Env;
using SF.Common.Network;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Arena.Arena;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Facade;
using BRITEVEX.Shared.Gifts.Model;
using BRITEVEX.Shared.LikeUs;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Navigation.Events;
using BRITEVEX.Shared.Settings;
using UI.Common;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.Analytics.FbEvent;
using BRITEVEX.Shared.UI;
using UI;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Economy;
using Autofac;
using RemoteResources;
using XLog;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Views;
using BRITEVEX.Shared.RateUs;
using DynamicConfig;
using SF.Common.UI.Sound;

namespace SOLMETOR.LobbyScreen.Gifts
{
	public partial class GiftsController : ControllerWithResultBase<BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts.GiftsControllerResultBase>
	{
		/// <summary>
		/// Used only by SaveTutorialFlag, to log a failed read or write of the tutorial steps.
		/// </summary>
		private static readonly Logger Log = LogManager.Default.GetLogger("GiftsController");

		/// <summary>
		/// ShowProcessApiErrorPopup checks errors against this code. Any other code gets the
		/// generic error popup; this code gets no popup from it.
		/// </summary>
		private const long SendLimitErrorCode = 1008;

		/// <summary>
		/// Assigned in OnInitialize. Every handler that touches it relies on initialization having
		/// already run.
		/// </summary>
		private GiftsPopup _popup;
		private readonly SF.Common.SocialNetwork.ISocialNetwork _socialNetwork;

		/// <summary>
		/// Rows whose SendState is updated by SetFriendSent and SetGiftSent. While it is null, both
		/// methods change nothing.
		/// </summary>
		private GiftListItemModel[] _giftsModel;
		/// <summary>
		/// Coupons collected in this controller's lifetime by the reward and system handlers.
		/// IsAlreadyCollected is checked before a coupon is added. The count is added to the
		/// server's figure in GetTodayCollectedGiftsCount.
		/// </summary>
		private readonly List<Coupon> _collectedGifts = new List<Coupon>();
		/// <summary>
		/// Server-side collect data. It feeds the daily count, where null counts as zero, and the
		/// Lucy gift adjustment.
		/// </summary>
		private CollectData _collectData;
		private Tuple<FriendsPickerListModel[], int> _allFriends;
		private IReadOnlyList<string> _todayReceivers;
		private long _sendLimit;
		private readonly ShowGenericPopupCommand<YesNoPopupResult> _showGenericPopupCommand;
		private readonly WebImageLoader _webImageLoader;
		private readonly ControllerFactory _controllerContext;
		private readonly GameSession _session;
		private readonly IOverlayFactory _overlayFactory;
		private readonly InvisibleOverlayFactory _invisibleOverlayFactory;
		private readonly GiftManager _giftManager;
		private readonly UIFactory _uiFactory;
		private readonly IGiftsPopupControllerUIFactory _giftsPopupUIFactory;
		private readonly IGenericPopupControllerUIFactory _genericPopupControllerUIFactory;
		private readonly IGiftApi _giftApi;
		private readonly GamerSettings _gamerSettings;
		private readonly EmailReminderService _emailService;
		private readonly ExecutionStrategies _executionStrategies;
		private readonly RenvatraAnalytics _analytics;
		private readonly LobbyApi _lobbyApi;
		private readonly BonusApi _bonusApi;
		private readonly ShowGiftIntroPopupCommand _showGiftIntroPopupCommand;
		private readonly LoyaltyService _loyaltyService;
		private readonly TrsService _trsService;
		private readonly GameSession _gameSession;
		private readonly ClassicAppSettings _classicAppSettings;
		private readonly AppEventAggregator _eventAggregator;

		private readonly IGiftedFriendsInspector _giftedFriendsInspector;
		private readonly IFbEventLogger _fbEventLogger;

		/// <summary>
		/// The reward and system handlers allow the animation while the count is at most 25. The
		/// Lucy handler requires fewer than 25. For example, with a count of exactly 25 a reward
		/// gift animates, but a Lucy gift shows the collect-limit popup.
		/// </summary>
		private const int MaxDaylyCollectedGifts = 25;
		private readonly IErrorsUIFactory _errorsUIFactory;
		private readonly IApplicationMarketplace _applicationMarketplace;
		private readonly ILikeUsService _likeUsService;

		public const int DailyGiftCollected = 1;

		private readonly LoyaltySettings _loyaltySettings;
		private readonly Navigator _navigator;
		private readonly NavigationStack _navigationStack;

		/// <summary>
		/// What the friends screen's gift actions (ProcessGift) work with: the screens, the
		/// double-or-nothing game, sending and collecting coupons, sounds, and the inputs of the
		/// like-us rules (user settings, social network, rate-us state, session, configuration).
		/// Those the controller already holds are its own, under the names these actions use.
		/// </summary>
		private readonly ScreensManager _screensManager;
		private readonly DoubleOrNothingProcedure _doubleOrNothingProcedure;
		private readonly SoundController _soundController;
		private readonly UserSettingsProvider _global;
		private readonly IRateUsService _serverTime;
		private readonly IDynamicConfig _serversConfigs;
		private GiftManager _freinds => _giftManager;
		private LobbyApi _api => _lobbyApi;
		private SoundController _reelController => _soundController;
		private ISocialNetwork _subscriptions => _socialNetwork;
		private GameSession _generalDataModelProvider => _gameSession;

		/// <summary>
		/// Passed into GiftsPopup during OnInitialize, so it has to be set before initialization.
		/// The handlers compare it with CollectRewards to set isLastCoupon on the result animation.
		/// </summary>
		public GiftPageType PageType;

		/// <summary>
		/// Stores each dependency. The two popup commands are taken from commandFactory, and the
		/// gifted-friends inspector is built from stored settings. Both session and gameSession are
		/// GameSession values, kept in separate fields and each used by different handlers.
		/// </summary>
		public GiftsController(
			WebImageLoader webImageLoader,
			ControllerFactory controllerContext,
			GameSession session,
			IOverlayFactory overlayFactory,
			InvisibleOverlayFactory invisibleOverlayFactory,
			GiftManager giftManager,
			UIFactory uiFactory,
			IGiftsPopupControllerUIFactory giftsPopupUIFactory,
			IGenericPopupControllerUIFactory genericPopupControllerUIFactory,
			IGiftApi giftApi,
			ISocialNetwork socialNetwork,
			GamerSettings gamerSettings,
			EmailReminderService emailService,
			ExecutionStrategies executionStrategies,
			CommandFactory commandFactory,
			RenvatraAnalytics analytics,
			LobbyApi lobbyApi,
			BonusApi bonusApi,
			LoyaltyService loyaltyService,
			TrsService trsService,
			GameSession gameSession,
			ClassicAppSettings classicAppSettings,
			AppEventAggregator eventAggregator,
			UserSettingsProvider provider,
			IFbEventLogger fbEventLogger,
			IErrorsUIFactory errorsUIFactory,
			IApplicationMarketplace applicationMarketplace,
			ILikeUsService likeUsService,
			LoyaltySettings loyaltySettings,
			Navigator navigator,
			ScreensManager screensManager,
			DoubleOrNothingProcedure doubleOrNothingProcedure,
			SoundController soundController,
			IRateUsService rateUsService,
			IDynamicConfig dynamicConfig,
			NavigationStack navigationStack)
		{
			_webImageLoader = webImageLoader;
			_controllerContext = controllerContext;
			_session = session;
			_overlayFactory = overlayFactory;
			_invisibleOverlayFactory = invisibleOverlayFactory;
			_giftManager = giftManager;
			_uiFactory = uiFactory;
			_giftsPopupUIFactory = giftsPopupUIFactory;
			_genericPopupControllerUIFactory = genericPopupControllerUIFactory;
			_giftApi = giftApi;
			_socialNetwork = socialNetwork;
			_gamerSettings = gamerSettings;
			_emailService = emailService;
			_executionStrategies = executionStrategies;
			_analytics = analytics;
			_lobbyApi = lobbyApi;
			_bonusApi = bonusApi;
			_loyaltyService = loyaltyService;
			_trsService = trsService;
			_gameSession = gameSession;
			_classicAppSettings = classicAppSettings;
			_eventAggregator = eventAggregator;

			_fbEventLogger = fbEventLogger;

			_errorsUIFactory = errorsUIFactory;
			_applicationMarketplace = applicationMarketplace;

			_showGenericPopupCommand = commandFactory.Get<ShowGenericPopupCommand<YesNoPopupResult>>();
			_showGiftIntroPopupCommand = commandFactory.Get<ShowGiftIntroPopupCommand>();
			// The cast throws InvalidCastException if the provider is not a PropertyProvider. A
			// missing "UserSettingsGiftedFriends" property falls back to an empty string.
			_giftedFriendsInspector = new GiftedFriendsInspector(((PropertyProvider)provider).GetProperty<string>("UserSettingsGiftedFriends", ""));
			_likeUsService = likeUsService;
			_loyaltySettings = loyaltySettings;
			_navigator = navigator;
			_navigationStack = navigationStack;

			_screensManager = screensManager;
			_doubleOrNothingProcedure = doubleOrNothingProcedure;
			_soundController = soundController;
			_global = provider;
			_serverTime = rateUsService;
			_serversConfigs = dynamicConfig;
		}

		/// <summary>
		/// Creates the SendCollectGifts view and wires all nine popup events. The handlers are
		/// async void, so the popup does not wait for them to finish.
		/// </summary>
		protected override void OnInitialize()
		{
			_popup = new GiftsPopup(_uiFactory.CreateAndInitialize<SendCollectGifts>(), _uiFactory, _analytics,
				_webImageLoader, _loyaltyService, _trsService, _gameSession, _socialNetwork, _eventAggregator,
				_gamerSettings, _fbEventLogger, PageType);
			_popup.InviteFriendsClicked += OnInviteFriendsClicked;
			_popup.CollectGift += OnCollectGift;
			_popup.SendGift += OnSendGift;
			_popup.SendSelectedGifts += OnSendSelectedGifts;
			_popup.LucyGiftProcess += OnLucyGiftProcess;
			_popup.RewardGiftProcess += OnRewardGiftProcess;
			_popup.SystemGiftProcess += OnSystemGiftProcess;
			_popup.ConnectToFacebookClicked += OnConnectToFacebookClicked;
			_popup.ProvidePermissionsClicked += OnProvidePermissionsClicked;
		}

		private void PlayBtnClickSound()
		{
			// Pushes the sound key into the UI sound stream. Most handlers call this first, before
			// any awaited work.
			_eventAggregator.UISound.OnNext("spin_click");
		}

		/// <summary>
		/// Called without awaiting from the strategy handlers. The popup is therefore shown
		/// fire-and-forget while the handler returns straight away. For SendLimitErrorCode it
		/// returns a Task built from an empty action instead of showing anything.
		/// </summary>
		protected Task ShowProcessApiErrorPopup(IViewContext lockContext, ApiResponseException exception)
		{
			if (exception.ErrorCode != SendLimitErrorCode)
			{
				return ShowProcessErrorPopup(lockContext);
			}

			return new Task(() => { });
		}

		/// <summary>
		/// Shows the same generic error popup as ShowProcessErrorPopup, locked to the given
		/// context.
		/// </summary>
		protected async Task ShowSendLimitErrorPopup(IViewContext lockedContext)
		{
			var popup = GenericErrorPopup();

			await ShowAsync(new[] {popup}, lockedContext);
		}

		protected async Task ShowProcessErrorPopup(IViewContext lockedContext)
		{
			var popup = GenericErrorPopup();

			await ShowAsync(new[] {popup}, lockedContext);
		}

		/// <summary>
		/// Awaits each CreateAndShowPopup call before starting the next, so the popups appear one
		/// after another. An empty sequence shows nothing.
		/// </summary>
		private async Task ShowAsync(IEnumerable<Popup<Unit>> popups, IViewContext viewContext)
		{
			foreach (var popup in popups)
			{
				await this.CreateAndShowPopup(_overlayFactory, () => popup, viewContext, null);
			}
		}

		/// <summary>
		/// Sends a free-spin coupon to every selected friend in one call. The strategies are
		/// layered in the order given. A not-logged-in social error, a send-limit error, another
		/// API error or a recoverable exception each ends with isSended false, and only the
		/// send-limit error resets the rows.
		/// </summary>
		private async void OnSendSelectedGifts(IEnumerable<FriendsPickerListModel> friends,
			Action<int> callback)
		{
			PlayBtnClickSound();
			var isSended = await Exec.AsyncBlock(
				async () =>
				{
					// The MySelf entry is filtered out of the server call only. The error handler
					// and the success loops below enumerate friends again, so a lazily built
					// sequence is evaluated each time.
					await _giftManager.SendGift(CouponType.FreeSpin,
						friends.Where(item => !item.MySelf).Select(item => item.Id));
					return true;
				})
				.With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext,
					stopToken: StopToken))
				.With(func => _executionStrategies.IgnoreException<SocialNetworkException, bool>(func, false,
					ex => ex.ErrorType == SocialErrorType.IsNotLogged))
				.With(func =>
					_executionStrategies.ExecuteOnException<ApiResponseException, bool>(func,
						async () =>
						{
							await ShowSendLimitPopup(ViewContext);
							foreach (var friend in friends)
							{
								// Clears the sent flag on every friend passed in, so after the
								// send-limit popup the rows can be sent again once the scroll view
								// is redrawn.
								friend.IsAlreadySent = false;
							}

							_popup.InvalidateSroll();
						}, ex => ServerErrorRegistry.IsCouponSendLimitExceeded(ex.ErrorCode)))
				.With(func => _executionStrategies.IgnoreException<ApiResponseException, bool>(func,
					false,
					ex =>
					{
						// The fallback value given to this handler is false, so an API error it
						// absorbs leaves isSended false and no friend is marked as sent
						// below.
						ShowProcessApiErrorPopup(ViewContext, ex);
						return true; // is valid
					}))
				.With(func => _executionStrategies.ReturnOnRecoverableException(func, false))
				.Build();

			if (isSended)
			{
				// Both the inspector and the rows are updated with every friend passed in,
				// including a MySelf entry.
				_giftedFriendsInspector.AddFriends(friends);
				foreach (var friend in friends)
				{
					SetFriendSent(friend);
				}

				// The count includes the MySelf entry. For example, three entries with one MySelf
				// send two ids to the server, but the callback receives 3.
				callback?.Invoke(friends.ToArray().Length);
				await ShowAllGiftsAreSentPopup();
			}
		}

		private Task ShowAllGiftsAreSentPopup()
		{
			// The view context is null, so this popup does not lock any screen context.
			var popup = _giftsPopupUIFactory.CreateAllGiftsAreSend(new PopupTextDescriptor("Thanks",
				"Your gifts have been sent\nNow wait for your friends to play\nand get a gift in return!", "OK"));
			return this.CreateAndShowPopup(_overlayFactory, () => popup, null, null);
		}

		private void SetFriendSent(FriendsPickerListModel friend)
		{
			// Matches rows by UserID, so every row from that user is marked. ToList takes a
			// snapshot before the rows are changed.
			if (_giftsModel != null)
			{
				foreach (
					var giftListItemModel in
					_giftsModel.Where(giftListItemModel => giftListItemModel.UserID == friend.Id)
						.ToList())
				{
					giftListItemModel.SendState = FriendGiftSendState.Send;
				}
			}
		}

		/// <summary>
		/// Single-friend version of OnSendSelectedGifts. Unlike that handler, there is no layer
		/// that ignores the not-logged-in social error here.
		/// </summary>
		private async void OnSendGift(FriendsPickerListModel friend, Action callback)
		{
			PlayBtnClickSound();
			var isSended = await Exec.AsyncBlock(
				async () =>
				{
					await _giftManager.SendGift(CouponType.FreeSpin, friend.Id);
					return true;
				})
				.With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext,
					stopToken: StopToken))
				.With(func =>
					_executionStrategies.ExecuteOnException<ApiResponseException, bool>(func,
						async () =>
						{
							await ShowSendLimitPopup(ViewContext);
							friend.IsAlreadySent = false;

							_popup.InvalidateSroll();
						}, ex => ServerErrorRegistry.IsCouponSendLimitExceeded(ex.ErrorCode)))
				.With(func => _executionStrategies.IgnoreException<ApiResponseException, bool>(func,
					false,
					ex =>
					{
						ShowProcessApiErrorPopup(ViewContext, ex);
						return true; // is valid
					}))
				.With(func => _executionStrategies.ReturnOnRecoverableException(func, false))
				.Build();

			if (isSended)
			{
				// Only the inspector, the matching rows and the callback are updated after a
				// confirmed send. The thank-you popup follows.
				_giftedFriendsInspector.AddFriend(friend);
				SetFriendSent(friend);
				callback?.Invoke();
				await ShowAllGiftsAreSentPopup();
			}
		}

		#region Provide permission handling

		private async void OnProvidePermissionsClicked()
		{
			PlayBtnClickSound();
			// The code after this await resumes on the captured UI context.
			var result = await _socialNetwork.ProvideSocialPublishPermissions(ViewContext);
			// Only a Valid response continues into the invite flow. Any other response ends the
			// click silently.
			if (result == ValueResponse.Valid)
			{
				OnInviteFriendsClicked();
			}
		}

		#endregion

		#region Facebook connect handling

		private async void OnConnectToFacebookClicked()
		{
			PlayBtnClickSound();
			// ConfigureAwait(false) lets the rest of the method resume off the captured context.
			// The IsDisposed check stops work on a controller that was closed while the connect
			// was pending.
			var connectToFacebookRes = await
				ConnectToFacebook().ConfigureAwait(false);
			if (connectToFacebookRes.IsCanceled || this.IsDisposed) return;
			if (connectToFacebookRes.Value != ValueResponse.Valid) return;
			// Hands the new session to the popup UI factory only when the connect result is Valid
			// and not cancelled.
			_giftsPopupUIFactory.SetAccessToken(_socialNetwork.CurrentSession);
		}

		#endregion

		private async void OnInviteFriendsClicked()
		{
			PlayBtnClickSound();

			// Opens the invite controller in the same layer, with all friends preselected and no
			// overlay of its own. Its string[] result is not used.
			await
				this.CreateAndAddController<InviteFriendsController, string[]>(
					_controllerContext, _overlayFactory, c =>
					{
						c.UseOverlay = false;
						c.SelectAll = true;
					},
					viewContext: null, addInSameLayer: true);
		}

		private async void OnRewardGiftProcess(RewarForUpdateItemModel model, GiftButtonRole role, Action callback)
		{
			// An already collected coupon only plays the click, runs the callback and shows the
			// already-collected popup. Nothing is sent to the server.
			if (_giftManager.IsAlreadyCollected(model.Coupon.Id))
			{
				PlayBtnClickSound();
				callback();
				await ShowAlreadyCollectedPopup(ViewContext);
				return;
			}

			// Update to 'bring up to date' the player's gift inbox
			await _giftManager.AddPlayerCoupons(_bonusApi, model.Coupon);

			// Update rewards for the relevant bonus popup
			await _bonusApi.Get();
			// Add the rewards to the appropriate economy
			await _giftManager.AddCashRewards(_bonusApi, _session, _analytics);

			// A failed profile fetch is swallowed here. The multiplier below then falls back to 1.
			Profile profile;
			try
			{
				profile = await _lobbyApi.Get(_session.Id);
			}
			catch (Exception)
			{
				profile = null;
			}


			// The coupon is marked collected only after the coupons, bonus and cash updates have
			// been awaited. IsAlreadyCollected can only refuse it once this line has run.
			_giftManager.SetAsCollected(model.Coupon.Id);
			SaveTutorialFlag(16);

			_giftManager.HandleGiftCollect(model.Coupon, model.Coupon.GetCouponType());
			_collectedGifts.Add(model.Coupon);

			// Example: if the profile is null or CouponMultiplier is null, the multiplier is 1; if
			// CouponMultiplier is 3, the animation receives 3.
			var multiplier = (profile != null ? profile.CouponMultiplier : null) ?? 1;

			PlayBtnClickSound();
			// The count already includes the coupon added above. With TodayCollected at 24 and one
			// local collect the total is 25, so the animation plays; at 26 the limit popup shows
			// instead, after the reward has already been credited.
			int collectedGiftsCount = GetTodayCollectedGiftsCount();
			if (collectedGiftsCount <= MaxDaylyCollectedGifts)
			{
				// Spinner animation on popups
				await _popup.ShowGiftResultAnimation(new[] {new Tuple<CouponType, int>(model.ProcessType, multiplier)},
					processRole: role, isLastCoupon: PageType == GiftPageType.CollectRewards);
			}
			else
			{
				await ShowCollectLimitPopup(ViewContext);
				SaveTutorialFlag(1);
				// The callback runs only in the limit branch and the already-collected branch.
				// After an animation it is not called.
				callback();
			}
		}

		/// <summary>
		/// Same flow as the reward handler with a different order: the tutorial flag is saved first
		/// and coupons are added through _giftApi. No cash rewards are added, and the multiplier
		/// comes from the adjustment result rather than the profile.
		/// </summary>
		private async void OnSystemGiftProcess(SystemGiftItemModel model, GiftButtonRole role, Action callback)
		{
			if (_giftManager.IsAlreadyCollected(model.Coupon.Id))
			{
				PlayBtnClickSound();
				callback();
				await ShowAlreadyCollectedPopup(ViewContext);
				return;
			}

			SaveTutorialFlag(16);

			// Coupons from ProcessType "System" are never 'collected', they are immediately added to the players inbox
			await _giftManager.AddPlayerCoupons(_giftApi, model.Coupon);

			// Update to 'bring up to date' the player's gift inbox
			await _bonusApi.Get();

			_giftManager.SetAsCollected(model.Coupon.Id);

			_giftManager.HandleGiftCollect(model.Coupon, model.Coupon.GetCouponType());
			_collectedGifts.Add(model.Coupon);

			Profile profile;
			try
			{
				profile = await _lobbyApi.Get(_session.Id);
			}
			catch (Exception)
			{
				profile = null;
			}

			var adjustmentResult = await _giftManager.GetAdjustmentResult(profile, model.Coupon, role);
			// Lowers the pending coupon count by one for each system gift that gets this far.
			_gamerSettings.AddPendingCouponCount(-1);

			PlayBtnClickSound();
			int collectedGiftsCount = GetTodayCollectedGiftsCount();
			if (collectedGiftsCount <= MaxDaylyCollectedGifts)
			{
				await _popup.ShowGiftResultAnimation(
					new[]
					{
						new Tuple<CouponType, int>(model.ProcessType, adjustmentResult.LastRewardTotalMultiplier)
					}, processRole: role, isLastCoupon: PageType == GiftPageType.CollectRewards);
			}
			else
			{
				await ShowCollectLimitPopup(ViewContext);
				SaveTutorialFlag(1);
				callback();
			}
		}

		/// <summary>
		/// Read-modify-write of a bitmask. OR-ing a bit that is already set leaves the value
		/// unchanged; for example, a stored 16 with flag 1 becomes 17. Because the method is async
		/// void, callers do not wait for it, and errors are only logged.
		/// </summary>
		private async void SaveTutorialFlag(int flag)
		{
			try
			{
				var tutorialSteps = await _lobbyApi.DataSaverGet("TUTORIAL_STEPS");
				tutorialSteps |= flag;
				await _lobbyApi.DataSaverPost("TUTORIAL_STEPS", tutorialSteps);
			}
			catch (Exception e)
			{
				Log.Error("Couldn't save tutorial data", e);
			}
		}

		/// <summary>
		/// Has no already-collected check and adds nothing to _collectedGifts, so it does not raise
		/// the local count. The animation receives two identical tuples, and the callback runs on
		/// both branches.
		/// </summary>
		private async void OnLucyGiftProcess(LucyGiftModel lucyGift, Action callback)
		{
			PlayBtnClickSound();

			Profile profile;
			try
			{
				profile = await _lobbyApi.Get(_session.Id);
			}
			catch (Exception)
			{
				profile = null;
			}

			// The adjustment uses the possibly null profile together with _collectData and the
			// session id.
			var adjustmentResult = await _giftManager.GetAdjustmentResult(profile, lucyGift, _collectData, _session.Id);

			int collectedGiftsCount = GetTodayCollectedGiftsCount();
			if (collectedGiftsCount < MaxDaylyCollectedGifts)
			{
				await _popup.ShowGiftResultAnimation(
					new[]
					{
						new Tuple<CouponType, int>(lucyGift.Type, adjustmentResult.LastRewardTotalMultiplier),
						new Tuple<CouponType, int>(lucyGift.Type, adjustmentResult.LastRewardTotalMultiplier)
					}, 
					processRole: GiftButtonRole.Collect, isLastCoupon: PageType == GiftPageType.CollectRewards);

				SaveTutorialFlag(1);
				callback();
			}
			else
			{
				await ShowCollectLimitPopup(ViewContext);
				SaveTutorialFlag(1);
				callback();
			}
		}

		private Task ShowCollectLimitPopup(IViewContext viewContext)
		{
			return this.CreateAndShowPopup(_overlayFactory,
				() => _giftsPopupUIFactory.CreateCollectLimitPopup(), viewContext, null);
		}

		private Task ShowSendLimitPopup(IViewContext viewContext)
		{
			return this.CreateAndShowPopup(_overlayFactory,
				() => _errorsUIFactory.CreateAchievedSendGiftsLimit(), viewContext, null);
		}

		private Task ShowMaintanancePopup(IViewContext viewContext)
		{
			return this.CreateAndShowPopup(_overlayFactory,
				() =>
					_giftsPopupUIFactory.CreateMaintanancePopup("We're working on making the gift collection better for you."),
				viewContext, null);
		}

		private Task ShowCouponExpired(IViewContext viewContext)
		{
			return this.CreateAndShowPopup(_overlayFactory,
				() =>
					_giftsPopupUIFactory.CreateCouponExpired(new PopupTextDescriptor("Sorry!", "The gift already expired.",
						"OK")), viewContext, null);
		}

		private Task ShowGiftCouldNotBeCollectedPopup(IViewContext viewContext)
		{
			return this.CreateAndShowPopup(_overlayFactory,
				() =>
					_giftsPopupUIFactory.CreateGiftCouldNotBeCollectedPopup(new PopupTextDescriptor("Sorry!",
						"The gift could not be collected.", "OK")), viewContext, null);
		}

		/// <summary>
		/// Puts the coupon type and multiplier into the text. For example, a Coins coupon with
		/// multiplier 2 reads "Your Coins gift (x2) waits for you…".
		/// </summary>
		private Task ShowCouponMaintenanceWarning(IViewContext viewContext, Tuple<CouponType, int> coupon)
		{
			return this.CreateAndShowPopup(_overlayFactory,
				() =>
					_giftsPopupUIFactory.CreateMaintanancePopup(string.Format("Your {0} gift (x{1}) waits for you. We're working on making the gift collection better for you.",
						coupon.Item1, coupon.Item2)), viewContext, null);
		}

		/// <summary>
		/// A gift the server reports as collected or not available shows why it cannot be collected.
		/// </summary>
		private Task ShowCollectPopup(GiftListItemModel gift, IViewContext viewContext)
		{
			// Any state other than Collected falls through to the could-not-be-collected popup.
			return gift.SourceObject.CollectState == FriendGiftCollectState.Collected
				? ShowAlreadyCollectedPopup(viewContext)
				: ShowGiftCouldNotBeCollectedPopup(viewContext);
		}

		/// <summary>
		/// Credits what a coupon collect gave: a gained coupon brings the balance the game server
		/// answered, a collected coin coupon adds its quantity times its multiplier.
		/// </summary>
		private Task ApplyProcessingCouponResults(CollectCouponResult result)
		{
			// A Gain replaces the balance with the server value rather than adding to it. Only
			// when there is no Gain does a coin coupon add to the balance. For example, quantity
			// 500 with no multiplier adds 500, and with multiplier 3 adds 1500. The work is
			// synchronous, so the returned task is already complete.
			if (result.Gain != null)
			{
				_session.Balance = result.Gain.balance;
			}
			else if (result.Coupon != null && result.Coupon.giftTypeId == (int)CouponType.Coins)
			{
				_session.Balance += result.Coupon.quantity * (result.Coupon.multiplier ?? 1);
			}
			return Task.CompletedTask;
		}

		private Task ShowAlreadyCollectedPopup(IViewContext lockedContext)
		{
			return this.CreateAndShowPopup(_overlayFactory,
				() => _giftsPopupUIFactory.CreateAlreadyCollectedPopup(), lockedContext, null);
		}

		private Task ShowErrorPopup(IViewContext lockedContext = null)
		{
			return this.CreateAndShowPopup(_overlayFactory,
				() => _giftsPopupUIFactory.CreateErrorPopup(), lockedContext, null);
		}

		private Popup<Unit> GenericErrorPopup()
		{
			return _giftsPopupUIFactory.GenericErrorPopup(new PopupTextDescriptor("Oops!", "An error occurred.", "TRY AGAIN"));
		}


		/// <summary>
		/// Collects or uses a friend's gift, depending on the button role. The result animation
		/// plays only when the server reports success. This handler does not check the daily cap
		/// itself; a collect-limit API error shows the collect-limit popup through the strategy
		/// chain.
		/// </summary>
		private async void OnCollectGift(GiftListItemModel gift, GiftButtonRole processType,
			Action<GiftButtonRole> callback)
		{
			var isCollected = await Exec.AsyncBlock(
				async () =>
				{
					// An expired coupon never reaches the server. It shows the expired popup, is
					// tracked, and yields false.
					if (gift.Coupon.IsExpired)
					{
						await ShowCouponExpired(ViewContext);
						_analytics.TrackGift(TrackEventsNames.CouponExpired, gift.Coupon.GetCouponType().ToString(),
							gift.Coupon.TotalMultiplier.ToString(), string.Empty, gift.SenderId,
							"OnCollectGift");
						return false;
					}

					var res = await _giftApi.CollectCoupon(gift.Coupon,
						processType == GiftButtonRole.Collect ? CollectCouponType.Collect : CollectCouponType.Use);
					_analytics.TrackGift(res.Status ? TrackEventsNames.Collect : TrackEventsNames.TryCollect,
						gift.Coupon.GetCouponType().ToString(),
						gift.Coupon.TotalMultiplier.ToString(), string.Empty, gift.SenderId, "OnCollectGift");
					if (res.Status)
					{
						_giftManager.HandleGiftCollect(gift.Coupon, gift.ProcessType);
						// The game state is refreshed locally before the balance is credited from
						// the collect result.
						_gameSession.UpdateGameState(onlyLocal: true);
						await ApplyProcessingCouponResults(res.Result);
						return true;
					}
					else
					{
						// A maintenance result shows its warning first. The generic error popup
						// then follows it in every failed case.
						if (res.Result?.Type == CollectCouponResultType.CouponMaintenance)
						{
							await
								ShowCouponMaintenanceWarning(ViewContext, new Tuple<CouponType, int>
									(
									gift.Coupon.GetCouponType(),
									gift.Coupon.TotalMultiplier
									));
						}

						await ShowProcessErrorPopup(ViewContext);
						return false;
					}
				})
				.With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext,
					stopToken: StopToken))
				.With(func => _executionStrategies.IgnoreException<SocialNetworkException, bool>(func, false,
					ex => ex.ErrorType == SocialErrorType.IsNotLogged))
				.With(func =>
					_executionStrategies.ExecuteOnException<ApiResponseException, bool>(func,
						async () => { await ShowCollectLimitPopup(ViewContext); },
						ex => ServerErrorRegistry.IsCouponCollectLimitExceeded(ex.ErrorCode)))
				.With(func => _executionStrategies.IgnoreException<ApiResponseException, bool>(func,
					false,
					ex =>
					{
						ShowProcessApiErrorPopup(ViewContext, ex);
						return true; // is valid
					}))
				.With(func => _executionStrategies.ReturnOnRecoverableException(func, false))
				.Build();


			if (isCollected)
			{
				// Marks every row from the gift's sender as sent, then runs the callback with the
				// role and plays the collect animation for the gift's amount.
				SetGiftSent(gift);
				callback(processType);
				await _popup.CollectGiftAnimation(gift.ProcessType, gift.CollectAmount);
			}
		}

		private void SetGiftSent(GiftListItemModel gift)
		{
			// Matches rows by the gift's UserID and sets their send state, not a collect state.
			// ToList snapshots the rows before they are changed.
			if (_giftsModel != null)
			{
				foreach (
					var giftListItemModel in
					_giftsModel.Where(giftListItemModel => giftListItemModel.UserID == gift.UserID).ToList())
				{
					giftListItemModel.SendState = FriendGiftSendState.Send;
				}
			}
		}

		private int GetTodayCollectedGiftsCount()
		{
			// Null collect data counts as zero. For example, TodayCollected 10 with 2 local
			// collects gives 12.
			int todayCollected = _collectData == null ? 0 : (int)_collectData.TodayCollected;
			int localCollectedGifts = _collectedGifts == null ? 0 : _collectedGifts.Count;
			return todayCollected + localCollectedGifts;
		}
	}
}
