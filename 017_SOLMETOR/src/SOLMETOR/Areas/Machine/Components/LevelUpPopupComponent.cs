/*
 * Runs the level-up flow of a slot machine screen by adding a step to the state machine's
 * transitions back to idle and into free spins. If the session's experience has reached the
 * next-level threshold after a spin, the flow refreshes user info, mega bonus values and loyalty
 * status, then shows the level-up popup. It then runs, in order, the LEVEL_UP offer, the session
 * update, the payment page refresh, the TRS introduction, room unlock handling and the
 * machine-unlocked popup. A shared WaitAction holds the transition animation until the flow ends.
 * Flag fields stop the flow from running twice and record whether room unlock handling happened
 * before the component stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Controllers.LevelUp;
using LevelUpController = SOLMETOR.Controllers.LevelUp.LevelUpController;
using SOLMETOR.Core.Extensions;
using SOLMETOR.LobbyScreen;
using BRITEVEX.Shared.Common.Model;
using SOLMETOR.Areas.MachineScreen.UnlockedNewRoom;
using SOLMETOR.Areas.MachineScreen.UnlockGame;
using SOLMETOR.Areas.Trs;
using SOLMETOR.Areas.TopPanel.FeatureWidget;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.StateMachine.Transitions;
using RemoteResources;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Machines.Controllers.Popups;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots;
using BRITEVEX.Machines.UI.Popups.MachineUnlocked;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.API.Model.PersonalOffers;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.LevelUp;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Machines;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.PersonalOffers.Service;
using BRITEVEX.Shared.Settings;
using SF.Common.UI;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Navigation.Events;
using Core.Utils;

namespace SOLMETOR.Areas.Machine.Components
{
	public class LevelUpPopupComponent : SlotComponentBase, IEventHandler
	{
		private readonly GameSession _gameSession;
		private readonly LoyaltyService _loyaltyService;
		private readonly SessionEventAggregator _eventAggregator;
		private readonly MachinesEventAggregator _machinesEventAggregator;
		private readonly RenvatraAnalytics _renvatraAnalytics;
		private readonly ControllerFactory _controllerContext;
		private readonly IOverlayFactory _loadingOverlayFactory;
		private readonly LobbyApi _lobbyApi;
		private readonly BRITEVEX.Shared.Common.ExecutionStrategies _executionStrategies;
		private readonly BRITEVEX.Shared.TotalRewardsSocial.Service.TrsService _trsService;
		private readonly BRITEVEX.Shared.RegistrationReminders.RegistrationReminderService _registrationReminderService;
		private readonly UIFactory _uiFactory;
		private readonly IRemoteResourceManager<int, RemoteResource> _remoteResourceManager;
		private readonly VDS.Areas.MachineScreen.MachineTable _machineTable;
		private readonly PersonalOffersService _personalOffersService;
		private readonly TooltipNotificationController _tooltipNotificationController;
		private readonly SOLMETOR.Areas.TopPanel.FeatureWidget.FeatureWidget _featureWidget;
		private readonly BRITEVEX.Shared.Analytics.FbEvent.IFbEventLogger _fbEventLogger;

		private readonly PaymentSystem _paymentSystem;
		private readonly GamerSettings _gamerSettings;
		private readonly BonusApi _bonusApi;


		/// <summary>
		/// Last response passed to HandleEvent; LevelUpHandler falls back to it when it is called
		/// without a response.
		/// </summary>
		private SpinResponseEx _currentResponse;

		private readonly SOLMETOR.Areas.Trs.ShowTrsIntroductionPopupCommand _showTrsIntroductionPopupCommand;
		private readonly SyncGamesInfoCommand _syncGamesInfoCommand;
		private readonly SOLMETOR.Areas.MachineScreen.UnlockGame.HandleUnlockRoomOrCasinoCommand _handleUnlockRoomOrCasinoCommand;
		private DefaultReelStateProvider _reelStateProvider;
		/// <summary>
		/// One instance, created in OnStart, is placed in every transition sequence built here; its
		/// Skip flag is false only while LevelUpTask runs, so those sequences pause on it for the
		/// length of the popup flow.
		/// </summary>
		private WaitAction levelUpPopupWaitAction;

		/// <summary>
		/// Set for the whole of OnlevelUpEntered, so a second transition that fires while the flow
		/// is active returns at once.
		/// </summary>
		private bool _isShowing;
		/// <summary>
		/// Starts true and is cleared when a spin starts. It becomes true again when the spin
		/// response shows no level-up, or when the room unlock command routes somewhere other than
		/// the machine list. OnStop reads it.
		/// </summary>
		private bool _isHandledRoomUnlocked = true;

		public LevelUpPopupComponent(
				SessionEventAggregator eventAggregator,
				MachinesEventAggregator machinesEventAggregator,
				RenvatraAnalytics renvatraAnalytics,
				ControllerFactory controllerContext,
				IOverlayFactory loadingOverlayFactory,
				GameSession gameSession,
				LoyaltyService loyaltyService,
				LobbyApi lobbyApi,
				BRITEVEX.Shared.Common.ExecutionStrategies executionStrategies,
				BRITEVEX.Shared.TotalRewardsSocial.Service.TrsService trsService,
				BRITEVEX.Shared.RegistrationReminders.RegistrationReminderService registrationReminderService,
				UIFactory uiFactory,
				IRemoteResourceManager<int, RemoteResource> remoteResourceManager,
				CommandFactory commandFactory,
				VDS.Areas.MachineScreen.MachineTable machineTable,
				PersonalOffersService personalOffersService,
				TooltipNotificationController tooltipNotificationController,
				SOLMETOR.Areas.TopPanel.FeatureWidget.FeatureWidget featureWidget,
				BRITEVEX.Shared.Analytics.FbEvent.IFbEventLogger fbEventLogger,
				PaymentSystem paymentSystem,
				GamerSettings gamerSettings,
				BonusApi bonusApi
			)
		{
			_eventAggregator = eventAggregator;
			_machinesEventAggregator = machinesEventAggregator;
			_renvatraAnalytics = renvatraAnalytics;
			_controllerContext = controllerContext;
			_loadingOverlayFactory = loadingOverlayFactory;
			_lobbyApi = lobbyApi;
			_executionStrategies = executionStrategies;
			_trsService = trsService;
			_registrationReminderService = registrationReminderService;
			_gameSession = gameSession;
			_loyaltyService = loyaltyService;
			_uiFactory = uiFactory;
			_remoteResourceManager = remoteResourceManager;
			_machineTable = machineTable;
			_personalOffersService = personalOffersService;
			_tooltipNotificationController = tooltipNotificationController;
			_featureWidget = featureWidget;
			_fbEventLogger = fbEventLogger;
			_paymentSystem = paymentSystem;
			_gamerSettings = gamerSettings;
			_bonusApi = bonusApi;

			// The three commands are resolved once here and reused for every level-up.
			_showTrsIntroductionPopupCommand = commandFactory.Get<SOLMETOR.Areas.Trs.ShowTrsIntroductionPopupCommand>();
			_syncGamesInfoCommand = commandFactory.Get<SyncGamesInfoCommand>();
			_handleUnlockRoomOrCasinoCommand = commandFactory.Get<SOLMETOR.Areas.MachineScreen.UnlockGame.HandleUnlockRoomOrCasinoCommand>();
		}

		protected override void OnInitialize ()
		{
			base.OnInitialize ();

			// Built here, but subscribed to in OnStart and unsubscribed from in OnStop.
			_reelStateProvider = new DefaultReelStateProvider (GameEnvironment.GameStateMachine);
		}

		protected override void OnStart ()
		{
			// Must exist before the animations below are registered, because each lazily built
			// sequence captures this same instance.
			levelUpPopupWaitAction = new WaitAction ();

			// Both idle transitions get the level-up sequence at order 20, run in sequence with
			// the transition's other animations; each factory receives that transition's spin
			// response.
			StateMachine.BonusToIdle.SetLazyAnimationInOrder (CreateBonusToIdleAnimation, 20, ActionOrderType.Sequence);
			StateMachine.RegularSpinToIdle.SetLazyAnimationInOrder (CreateRegularSpinToIdleAnimation, 20, ActionOrderType.Sequence);

			// The existing free-spin action is captured before it is replaced, so the new lazy
			// animation can run the level-up step and the wait first, and then the original
			// action.
			var stopToFreeSpinBaseAnimation = StateMachine.StopToFreeSpin.Action;
			StateMachine.StopToFreeSpin.SetLazyAnimation (r => CreateFreeSpinAnimationWithLevelUp (stopToFreeSpinBaseAnimation, r));

			_reelStateProvider.SpinStarted += ReelStateProviderOnSpinStarted;
			_reelStateProvider.SpinResponse += ReelStateProviderOnSpinResponse;
		}

        private void ReelStateProviderOnSpinResponse(SpinResponseEx arg1, SpinResponseEx arg2)
        {
            // Experience below the threshold means this spin cannot level up, so it has no room
            // unlock to handle.
            if(_gameSession.Experience < _gameSession.UserInfo.next_level_experience) _isHandledRoomUnlocked = true;
        }

        private void ReelStateProviderOnSpinStarted()
        {
            _isHandledRoomUnlocked = false;
        }

		/// <summary>
		/// Free spins start only after the level-up step and the shared wait have finished, because
		/// the original animation comes last in the sequence.
		/// </summary>
		protected AbstractIntervalAction CreateFreeSpinAnimationWithLevelUp (AbstractIntervalAction anim, SpinResponseEx response)
		{
			var result = new SequenceInterval (new AbstractIntervalAction[] {
				new FuncIntervalAction (() => OnlevelUpEntered (response), true),
				levelUpPopupWaitAction,
				anim
			});

			return result;
		}


		protected override void OnStop ()
		{
			_reelStateProvider.SpinStarted -= ReelStateProviderOnSpinStarted;
			_reelStateProvider.SpinResponse -= ReelStateProviderOnSpinResponse;
			// If a spin started and its room unlock was never marked handled, a games-info update
			// is published before the component stops.
			if (!_isHandledRoomUnlocked)
			{
				_eventAggregator.UpdateGamesInfo.OnNext(Unit.Nothing);
			}
			base.OnStop ();
		}

		public async Task HandleEvent (SpinResponseEx current, SpinResponseEx previous)
		{
			_currentResponse = current;
			// The trigger value acts as a percentage margin before the next level. With
			// ExperiencePercents 0.92 and value 10, 92 + 10 = 102 reaches 100, so the offer fires.
			// With no trigger, nothing happens.
			var trigger = _personalOffersService.GeTrigger (TriggerType.LEVEL_PROGRESS);
			if (trigger != null && (100f * _gameSession.ExperiencePercents + trigger.value) >= 100f) {
				await _personalOffersService.TriggerOffer (TriggerType.LEVEL_PROGRESS);
			}
		}
			
		/// <summary>
		/// Passes no response, so LevelUpHandler uses the one stored by HandleEvent.
		/// </summary>
		private void OnlevelUpEntered ()
		{
			OnlevelUpEntered (null);
		}

		/// <summary>
		/// The calling FuncAction gets control back at the first await. By then LevelUpHandler has
		/// already set the wait action's Skip flag synchronously, so the next sequence step sees
		/// the right state.
		/// </summary>
		protected virtual async void OnlevelUpEntered(SpinResponseEx current)
		{
			if (_isShowing) {
				return;
			}

			_isShowing = true;
			try {
				// Tooltips stay paused for the whole flow and are resumed in finally even if the
				// flow throws.
				_tooltipNotificationController.Pause ();
				await LevelUpHandler (current);
			} finally {
				_tooltipNotificationController.Unpause ();
				_isShowing = false;
			}
		}

		private async Task LevelUpHandler(SpinResponseEx current) {
			current = current ?? this._currentResponse;
			// Skip is set before the checks, so the wait step does not block when there is nothing
			// to show.
			levelUpPopupWaitAction.Skip = true;


			if (current == null)
				return;
			// A level-up is detected only by comparing session experience with the cached
			// next-level threshold; an equal value counts as a level-up.
			if( _gameSession.Experience < _gameSession.UserInfo.next_level_experience) return;
			// Cleared only here and restored in finally, so the transition waits exactly as long
			// as LevelUpTask runs.
			this.levelUpPopupWaitAction.Skip = false;
			try {
				await LevelUpTask(current);
			} finally {
				this.levelUpPopupWaitAction.Skip = true;
			}
		}

		private async Task LevelUpTask (SpinResponseEx current)
		{
			// Games and the previous level info are read before user info is refreshed, so the
			// popup can compare old with new values and the unlock command gets the earlier game
			// list.
			var games = this._gameSession.Games;

			var prevInfo = GetLevelUpInfo(this._gameSession.UserInfo);

			// Both requests retry with a popup when offline; the mega bonus request also turns an
			// AppException into a null result, so a failure there does not stop the flow.
			var getUserInfoRequest = Exec.AsyncBlock(() => this._lobbyApi.GetUserInfo().AsOperationResult()).With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, new OperationResult<GetUserInfoResponse>(), this.StopToken)).Build();

			var request = Exec.AsyncBlock(() => _bonusApi.GetMegaBonus(BonusType.MEGA_COINS)).With(func => _executionStrategies.RetryIfNoInternetWithPopup<MegaBonusValuesResponse>(func, ViewContext, null, StopToken))
			                  .With(func => _executionStrategies.IgnoreException<AppException, MegaBonusValuesResponse>(func, null, null))
			                  .Build();

			// Started before the overlay, so the loyalty update runs alongside the two requests.
			var loyaltyStatusTask = _loyaltyService.Update(true);

			MegaBonusValuesResponse megaBonusValuesResponse = null;
			OperationResult<GetUserInfoResponse> userInfo = null;

			using (_loadingOverlayFactory.Show (ViewContext)) {
				userInfo = await getUserInfoRequest;
				await loyaltyStatusTask;
				megaBonusValuesResponse = await request;
				if (megaBonusValuesResponse != null) {
					// The cast to int drops any fractional part of the total.
					this._gameSession.UserInfo.mega_bonus_up_to = (int)megaBonusValuesResponse.totalMaxMegaBonusValue;
				}
			}

			// Without fresh user info the flow cannot continue, so the player is sent back to the
			// arena.
			if (userInfo == null || !userInfo.IsCompleted)
			{
				DispatchBubblingEvent (BackToArenaEvent.Default);
				return;
			}

			// MaxMegaBonus comes from the mega bonus response if it arrived, and otherwise from
			// the refreshed user info.
			var levelUpInfo = GetLevelUpInfo (userInfo.Result, megaBonusValuesResponse);
			_fbEventLogger.LevelAchieved(levelUpInfo.Level);
			// TRS points and the coin gift come from the raw spin response, not from user info.
			ApplyTotalRewardsSocial (levelUpInfo, current);
			ApplyLevelUpRewards (levelUpInfo, current);

			if (this.StopToken.IsCancellationRequested)
				return;

			// Waits until the level-up popup controller completes; PrevInfo lets it show the
			// change from the old values.
			await this.CreateAndAddController<LevelUpController, Unit>(this._controllerContext, _loadingOverlayFactory, c => {
				c.Info = levelUpInfo;

				c.PrevInfo = prevInfo;
				c.SlotState = this.GameEnvironment.SlotState;
			});

			if (this.StopToken.IsCancellationRequested)
				return;

			using (_loadingOverlayFactory.Show (ViewContext)) {
				await _personalOffersService.TriggerOffer (TriggerType.LEVEL_UP);
			}

			// The session user is replaced only after the popup and the LEVEL_UP offer. Code
			// before this point reads the previous user info; code after it reads the new level.
			this._gameSession.SetUser (userInfo.Result);

			_eventAggregator.LevelUp.OnNext (userInfo.Result.level);
			_featureWidget.UpdateTrsPromoWidget();
			// Not awaited, so the flow continues while the payment page request runs.
			this.UpdatePaymentPage();

			await _showTrsIntroductionPopupCommand.Execute(this);

			// Unlock room promo
			var unlockResult = await _handleUnlockRoomOrCasinoCommand.Execute(this, games, this.ViewContext, StopToken, current.FreeSpins.Count > 0);
			var newRoomPopupResult = unlockResult;
			// When the Unlock24 feature is available, the machine-unlocked promo below is skipped.
			if (_gameSession.IsUnlock24FeatureAvailable)
				return;
			// A completed result that routes anywhere but the machine list ends the flow and marks
			// the room unlock handled; an incomplete result or MachineList continues to the
			// machine promo.
			if (newRoomPopupResult.IsCompleted && newRoomPopupResult.Result.Type != NewRoomUnlockedPopupDestinationType.MachineList)
			{
				_isHandledRoomUnlocked = true;
				return;
			}
			if (StopToken.IsCancellationRequested)
				return;

			// Unlock machines promo
			var gamesUnlocked = this._gameSession.Games.FindByUnlockLevel (this._gameSession.UserInfo.level).Where(IsTheSameOsSupport).ToArray();
			var potentialGamesUnlocked = this._gameSession.Games.FindByUnlockLevel (this._gameSession.UserInfo.level).Where(IsPotentialTheSameOsSupport).ToArray ();

			if(potentialGamesUnlocked.Length > 0)
			{
				// This array is non-empty here, which HandleGameUnlocked needs for its First()
				// call.
				HandleGameUnlocked (potentialGamesUnlocked, (int)levelUpInfo.Level, _loyaltyService.SocialStatus);
				_machinesEventAggregator.EnableRightSidePanel.OnNext (true);
			}

			if (gamesUnlocked.Length > 0)
			{
				OperationResult<Tuple<MachineUnlockedPopupDestination, bool>> result = new OperationResult<Tuple<MachineUnlockedPopupDestination, bool>>();

				// The view context is locked for the popup, and the overlay is shown on that
				// locked context.
				using (var viewContext = await ViewContext.Lock (StopToken))
				using (_loadingOverlayFactory.Show(viewContext))
				{
					result = await this.CreateAndAddController<MachineUnlockedPopupController, Tuple<MachineUnlockedPopupDestination, bool>>(this._controllerContext, null, c => {
						c.GameId = this.GameId;
						c.Games = gamesUnlocked;
						c.SlotState = this.GameEnvironment.SlotState;
					}, viewContext: viewContext);
				}

				if (!result.IsCompleted) {
					DispatchBubblingEvent(BackToArenaEvent.Default);
					return;
				}

				// Item2 requests sharing, and only the first unlocked game is shared.
				if (result.Result.Item2) {
					DispatchBubblingEvent (new BubblingEvent (new GiftSharingEvent (new MachineUnlockSharing (gamesUnlocked [0].Name, gamesUnlocked [0].GameId)), false));
				}

				_eventAggregator.NewGameUnlocked.OnNext (gamesUnlocked.Select (g => g.GameId).ToArray ());

				// GoToGame switches directly only when the game's bundle is downloaded or
				// embedded; otherwise the lobby scrolls to that game instead.
				if (result.Result.Item1 == MachineUnlockedPopupDestination.GoToGame) {
					if (this._remoteResourceManager.IsDownloaded (gamesUnlocked [0].GameId) || gamesUnlocked [0].IsEmbedded) 
						DispatchBubblingEvent (new SwitchGameEvent (gamesUnlocked [0]));
					else 
						DispatchBubblingEvent (new ScrollToGameEvent (gamesUnlocked [0]));
				} else if (result.Result.Item1 == MachineUnlockedPopupDestination.GotoLobby) {
					DispatchBubblingEvent (new BackToArenaEvent(ArenaDestination.Default));
				}
			}
		}

		private async void UpdatePaymentPage()
		{
			// Does nothing after stop or when the payment page feature is off.
			if (this.StopToken.IsCancellationRequested || !this._gameSession.IsFeatureEnabled(GameFeature.PAYMENT_PAGE)) return;

			var newPage = await this._paymentSystem.UpdatePaymentPage<string>(PaymentPageType.VIP, new KeyValuePair<string,string>[0], ViewContext, this.StopToken);

			// A different rangeId replaces the stored page and raises the new-page badge. A first
			// page is stored without the badge. Because the first branch leaves PaymentPage
			// non-null, at most one branch runs.
			if (newPage != null && _gamerSettings.PaymentPage != null && newPage.rangeId != _gamerSettings.PaymentPage.rangeId) 
			{
				_gamerSettings.PaymentPage = newPage;
				_eventAggregator.UpdateNewPPBadge.OnNext(true);
			}

			if (newPage != null && _gamerSettings.PaymentPage == null) 
			{
				_gamerSettings.PaymentPage = newPage;
			}
		}

		public void HandleGameUnlocked (GameModel[] unlockedGames, int userLevel, LoyaltyStatus loyaltyStatus)
		{
			// Uses the first element's position as the starting point; First throws on an empty
			// array.
			var minUnlockedGamePosition = unlockedGames.First().Position;

			// The locked list holds available, non-embedded games still locked at this level and
			// loyalty status; both bundle calls receive it.
			var gamesInNewSpan = this._gameSession.Games.All.Where(g => g.IsAvailable && !g.IsEmbedded && !g.IsUnlocked(userLevel, loyaltyStatus)).ToList();
			var lockedGameIds = gamesInNewSpan.Select(r => r.GameId).ToList();

			// This is the first supported game from that position that is not embedded, not yet
			// downloaded and needs no app update. When one exists, its id is passed as the bundle
			// to fetch.
			var gameToDownload = this._gameSession.Games.FindSupportedByPosition(minUnlockedGamePosition, _machineTable.SupportedGames()).FirstOrDefault(g => !g.IsEmbedded && !this._remoteResourceManager.IsDownloaded(g.GameId) && !g.AppUpdateRequired);
			if (gameToDownload != null) {
				this._remoteResourceManager.ProcessNewUnlockedBundles(lockedGameIds, gameToDownload != null, gameToDownload != null ? gameToDownload.GameId : 0);
			}

			// Then looks for the next supported locked game after that position. This call runs
			// whether or not a game is found, passing false and id 0 when none is.
			var game = this._gameSession.Games.FindNextSupportedByPosition(minUnlockedGamePosition + 1, _machineTable.SupportedGames()).FirstOrDefault(g => lockedGameIds.Contains(g.GameId) && !g.AppUpdateRequired);
			this._remoteResourceManager.ProcessNewUnlockedBundles(lockedGameIds, game != null, game != null ? game.GameId : 0);
		}

		/// <summary>
		/// The pre-refresh snapshot passes no mega bonus response, so its MaxMegaBonus falls back
		/// to the user info value.
		/// </summary>
		private static LevelUpPopupInfo GetLevelUpInfo (GetUserInfoResponse userInfo, MegaBonusValuesResponse megaBonusValuesResponse = null)
		{
			return new LevelUpPopupInfo {
				CoinsGift = userInfo.level_reward,

				Level = userInfo.level,

				MaxBet = userInfo.max_bet,
				MaxMegaBonus = megaBonusValuesResponse != null ? megaBonusValuesResponse.totalMaxMegaBonusValue : userInfo.mega_bonus_up_to,
				SpecialBonus = userInfo.special_bonus
			};
		}

		private void ApplyTotalRewardsSocial (LevelUpPopupInfo levelUpInfo, SpinResponseEx current)
		{
			levelUpInfo.TrsPoints = GetTrsPoints (current);
		}

		private void ApplyLevelUpRewards (LevelUpPopupInfo levelUpInfo, SpinResponseEx current)
		{
			// A positive reward from the spin response overrides level_reward from user info; zero
			// keeps the user info value.
			double coinsGift = this.GetLevelUpCoinsGift(current);

			if (coinsGift > 0) {
				levelUpInfo.CoinsGift = coinsGift;
			}
		}

		private double GetLevelUpCoinsGift (SpinResponseEx responseEx) {
			// Only NRE spin responses with rewards give a value; any other response yields 0.
			var nreResponse = responseEx.RawResponse as NreSpinResponse;
			if (nreResponse != null && nreResponse.rewards != null) {
				return nreResponse.rewards.rewardCointAmount;
			}

			return 0;
		}

		private double GetTrsPoints (SpinResponseEx responseEx) {
			// Returns 0 while TRS is disabled, whatever the response contains.
			if (!_trsService.Enabled)
			{
				return 0;
			}

			var nreResponse = responseEx.RawResponse as NreSpinResponse;
			if (nreResponse != null && nreResponse.rewards != null) {
				return nreResponse.rewards.trSocialPointsForLevelUp;
			}

			return 0;
		}

		/// <summary>
		/// At the end of a bonus: runs the level-up step, waits on the shared action, then enables
		/// the bottom panel.
		/// </summary>
		private AbstractIntervalAction CreateBonusToIdleAnimation (SpinResponseEx r) {
			return (new Sequence (new AbstractAction[] {
				new FuncAction(() => OnlevelUpEntered (r), true),
				levelUpPopupWaitAction,
				new FuncAction(() => _machinesEventAggregator.EnableBottomPanel.OnNext(Unit.Nothing), true)
			})).AsInterval ();
		}
		/// <summary>
		/// Differs from the bonus version only by disabling the bottom panel before the level-up
		/// step, so the panel stays disabled through the popup flow.
		/// </summary>
		private AbstractIntervalAction CreateRegularSpinToIdleAnimation (SpinResponseEx r) {
			return (new Sequence (new AbstractAction[] {
				new FuncAction(() => { _machinesEventAggregator.DisableBottomPanel.OnNext(Unit.Nothing); OnlevelUpEntered (r); }, true),
				levelUpPopupWaitAction,
				new FuncAction(() => _machinesEventAggregator.EnableBottomPanel.OnNext(Unit.Nothing), true)
			})).AsInterval ();
		}
		/// <summary>
		/// Counts a game only if the machine table supports it and it needs no app update.
		/// </summary>
		private bool IsTheSameOsSupport (GameModel g) {
			return _machineTable.IsSupported(g.GameId) && !g.AppUpdateRequired;
		}
		private bool IsPotentialTheSameOsSupport (GameModel g) {
			return _machineTable.IsSupported(g.GameId) && !g.AppUpdateRequired;
		}
	}
}
