/*
 * TopPanel binds the named children of a scene resource to fields, forwards their button clicks to
 * public Action callbacks, and offers one method per state-machine event so callers can switch
 * each child's visual state. Text values go through TopPanelModel, which stores strings under
 * fixed keys. Three pieces of shared state steer the layout: _endDate (the offer end time),
 * _isBonusReady, and _isMaxKickBetMode. UpdateButtons turns the first two into sale and buy button
 * states, and SetProgressBarPercent uses the third to choose which progress bar and divider state
 * to show. Every field, including DataModel, stays null until InitializeComponents has run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SOLMETOR.Resources.Core;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common.UI;
using SF.Common.Utils;

namespace UI.Common
{
	/// <summary>
	/// The attribute ties this control to its scene resource path. Every FindById lookup in
	/// InitializeComponents expects that scene to contain children with the given ids.
	/// </summary>
	[SceneResource("UI/Common/sceneTopPanel@.object")]
	public class TopPanel : UIControl
	{
		/// <summary>
		/// Holds the panel's text values. Each property reads and writes a string through the base
		/// Model's Get and Set, keyed by one of the constants below.
		/// </summary>
		public class TopPanelModel : Model
		{
			/// <summary>
			/// Keys shared by the getter and setter of each property. Renaming one of them changes
			/// where that value is stored.
			/// </summary>
			private static readonly string CoinsKey = "{Coins}";
			private static readonly string LevelKey = "{Level}";
			private static readonly string SaleTimerKey = "{SaleTimer}";
			private static readonly string XpPercentKey = "{XpPercent}";

			/// <summary>
			/// Passes the owning panel to the base Model. InitializeComponents creates the only
			/// instance, after all child objects are bound.
			/// </summary>
			public TopPanelModel(TopPanel sceneObject) : base(sceneObject)
			{
			}

			public string Coins
			{
				get { return Get(CoinsKey); }
				set { Set(CoinsKey, value); }
			}

			public string Level
			{
				get { return Get(LevelKey); }
				set { Set(LevelKey, value); }
			}

			public string SaleTimer
			{
				get { return Get(SaleTimerKey); }
				set { Set(SaleTimerKey, value); }
			}

			public string XpPercent
			{
				get { return Get(XpPercentKey); }
				set { Set(XpPercentKey, value); }
			}
		}

		/// <summary>
		/// The scene-object fields are assigned only in InitializeComponents. Each Action field
		/// beside a button is invoked through ?. by that button's click handler, so leaving it null
		/// makes clicks on that button do nothing.
		/// </summary>
		SceneObject _modes;
		SceneObject _balansBlinkingAnimation;
		Evtero.Scene.V2.Widgets.ProgressBar _progress;
		Evtero.Scene.V2.Widgets.ProgressBar _progress2;
		SceneObject _dividers;
		Evtero.Scene.V2.Widgets.Button _saleBtn;
		public Action SaleCommand;
		Evtero.Scene.V2.Widgets.Button _buyBtn;
		public Action BuyCommand;
		Evtero.Scene.V2.Widgets.Button _lobbyBtn;
		public Action LobbyCommand;
		Evtero.Scene.V2.Widgets.Button _menuBtn;
		public Action MenuCommand;
		SceneObject _menu;
		SceneObject _saleBadge;
		SceneObject _xpPercentStates;
		BitmapTextSceneObject _coinsText;
		BitmapTextSceneObject _levelText;
		Evtero.Scene.V2.Widgets.Button _tRSBtn;
		public Action TrsCommand;
		Evtero.Scene.V2.Widgets.Button _piggyIcon;
		public Action PiggyiconCommand;
		BitmapTextSceneObject _saleTimerText;
		SceneObject _newPPBage;
		SceneObject _badgesAnimation;
		SceneObject _downA;
		SceneObject _upA;
		SceneObject _downB;
		SceneObject _upB;
		Evtero.Scene.V2.Widgets.Button _soundBtn;
		public Action SoundCommand;
		Evtero.Scene.V2.Widgets.Button _settingsBtn;
		public Action SettingsCommand;
		Evtero.Scene.V2.Widgets.Button _aboutBtn;
		public Action AboutCommand;
		Evtero.Scene.V2.Widgets.Button _rateUsBtn;
		public Action RateusCommand;
		Evtero.Scene.V2.Widgets.Button _getCoinsBtn;
		public Action GetcoinsCommand;
		Evtero.Scene.V2.Widgets.Button _fullScreen;
		public Action FullscreenCommand;
		BitmapTextSceneObject _xpPercentText;
		SceneObject _tRSMode;
		SceneObject _progressXPBlinkingAnimation;
		SceneObject _progress2XPBlinkingAnimation;
		SceneObject _boostedLabel;
		SceneObject _vipLabel;

		/// <summary>
		/// Null until InitializeComponents runs. Update writes SaleTimer into it each frame while
		/// the offer is running, so Update needs it to exist.
		/// </summary>
		public TopPanelModel DataModel;

		/// <summary>
		/// End time of the personal offer, compared with local DateTime.Now. Its default is
		/// DateTime.MinValue, so before UpdatePersonalOfferState is called PoIsActive is false and
		/// no countdown is written.
		/// </summary>
		DateTime _endDate;
		/// <summary>
		/// True while the previous Update saw the offer still running. It lets the end of the offer
		/// trigger UpdateButtons exactly once, not on every frame after it.
		/// </summary>
		bool _isActive;

		bool _isBonusReady;

		public Evtero.Scene.V2.SceneObject Modes => _modes;

		/// <summary>
		/// The setter calls UpdateButtons on every assignment, even when the value does not change.
		/// Each assignment therefore cancels any pending wait and reapplies the button layout.
		/// </summary>
		public bool IsBonusReady {
			get { return _isBonusReady; }
			set {
				_isBonusReady = value;
				UpdateButtons ();
			}
		}

		public Evtero.Scene.V2.Widgets.Button PiggyButton => _piggyIcon;

		public bool IsBoosted { get; set; }

		/// <summary>
		/// _tooltip comes from SetTooltip and _waitForObjectEvent from SetSyncAnimationTask.
		/// _syncStopTokenSource exists only while an UpdateButtons call may be waiting, and
		/// ResetStopToken clears it.
		/// </summary>
		Tooltip _tooltip;
		Func<string, CancellationToken, Task> _waitForObjectEvent;
		CancellationTokenSource _syncStopTokenSource;
		Task _waitAnimTask;

		/// <summary>
		/// Percent bands for max-bet-kick mode: below 25, 25–49, 50–74, and 75–100.
		/// SetProgressBarPercent compares the truncated percent against them.
		/// </summary>
		const int MaxBetKick25PercentMark = 25;
		const int MaxBetKick50PercentMark = 50;
		const int MaxBetKick75PercentMark = 75;
		const int MaxBetKick100PercentMark = 100;

		private bool PoIsActive => _endDate >= DateTime.Now;

		public TextRendererSceneObject XpPercentText => _xpPercentText;

		public Evtero.Scene.V2.Widgets.ProgressBar ExpProgressBar => _progress;

		public Evtero.Scene.V2.Widgets.ProgressBar ExpProgressBar2 => _progress2;

		public SceneObject XPBlinkingAnimation => _progressXPBlinkingAnimation;

		public SceneObject XP2BlinkingAnimation => _progress2XPBlinkingAnimation;

		public SceneObject Menu => _menu;

		public int MessagesCount {
			set { }
		}

		public SceneObject TopTrsMode => _tRSMode;

		/// <summary>
		/// Searches the scene on every access rather than caching the result, so each read repeats
		/// the FindById lookup.
		/// </summary>
		public TextRendererSceneObject MultiplierXpText => _sceneObject.FindById<TextRendererSceneObject>("MultiplierXpText");

		public TopPanel(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
		{
		}

		/// <summary>
		/// Sends the same "boosted" and "no_boosted" names as the
		/// Modes_BuyBtn_BadgesAnimation_BoostedLabel_* methods, but through PostStateMachineEvent
		/// instead of StateMachine.SendEvent.
		/// </summary>
		public void UpdateBuyCoinsBoosted(bool isBoosted)
		{
			var state = isBoosted ? "boosted" : "no_boosted";
			_boostedLabel.PostStateMachineEvent (state);
		}

		/// <summary>
		/// Storing a new end date re-evaluates the button layout at once. From then on, Update
		/// drives the countdown text and notices when the offer expires.
		/// </summary>
		public void UpdatePersonalOfferState(DateTime dateTime)
		{
			_endDate = dateTime;
			UpdateButtons();
		}

		/// <summary>
		/// Cancels any UpdateButtons wait before the base class tears the control down.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				ResetStopToken ();
			}

			base.Dispose (disposing);
		}

		/// <summary>
		/// The order is cancel, dispose, then null. A second call does nothing. Cancelling ends a
		/// pending wait in UpdateButtons if the injected wait function honours the token.
		/// </summary>
		private void ResetStopToken()
		{
			if (_syncStopTokenSource != null) {
				_syncStopTokenSource.Cancel ();
				_syncStopTokenSource.Dispose ();
				_syncStopTokenSource = null;
			}
		}

		/// <summary>
		/// Each call first cancels the previous call's wait. That earlier call catches the
		/// OperationCanceledException and still applies the layout, using whatever state is current
		/// by then. The newer call may then wait and apply it again. Only cancellation is caught
		/// here. Layout table: offer running means the sale button gets "up" and the buy button
		/// gets "up", followed by "up_bonus" when the bonus is ready; no offer means the sale
		/// button gets "hide" and the buy button gets "up_big", followed by "up_bonus_big" when the
		/// bonus is ready.
		/// </summary>
		private async void UpdateButtons()
		{
			ResetStopToken ();

			// It waits only when a bonus is ready and a wait function has been injected. Otherwise
			// it applies the layout immediately, in the same call.
			if (IsBonusReady && _waitForObjectEvent != null) {
				_syncStopTokenSource = new CancellationTokenSource ();
				try {
					_waitAnimTask = _waitForObjectEvent.Invoke("UpAnimationIsDone", _syncStopTokenSource.Token);
					await _waitAnimTask;
				} catch (OperationCanceledException) {
				}
			}

			if (PoIsActive) {
				Modes_SaleBtn_Up ();
				if (IsBonusReady) {
					// The base "up" event is sent before the bonus event, so the bonus state is
					// reached from the regular up state.
					Modes_BuyBtn_Up ();
					Modes_BuyBtn_UpBonus ();
				} else {
					Modes_BuyBtn_Up ();
				}
			} else {

				Modes_SaleBtn_Hide ();
				if (IsBonusReady) {
					Modes_BuyBtn_UpBig ();
					Modes_BuyBtn_UpBonusBig ();
				} else {
					Modes_BuyBtn_UpBig ();
				}
			}
		}

		/// <summary>
		/// Runs once per frame after the base update. The countdown uses TimeSpan's hh, which is
		/// the hours part from 0 to 23 with days dropped: 1 h 2 m 3 s remaining shows "01:02:03",
		/// while 25 h remaining shows "01:00:00".
		/// </summary>
		public override void Update(Evtero.GameTime time, Evtero.Models.TransformModel transformModel, Evtero.Models.ColorCorrectionModel colorModel, Evtero.Models.AbstractModel[] customModels)
		{
			base.Update(time, transformModel, colorModel, customModels);

			if (_endDate > DateTime.Now) {
				DataModel.SaleTimer = (_endDate - DateTime.Now).ToString ("hh\\:mm\\:ss");
				_isActive = true;
			} else if (_isActive) {
				_isActive = false;
				UpdateButtons ();
			}
		}

		bool _isMaxKickBetMode;

		/// <summary>
		/// Assigning the current value returns early. Both branches reset the percent states and
		/// dividers to default and differ only in the tooltip call. SetTooltip must have run before
		/// the first change, because both branches call through _tooltip.
		/// </summary>
		public bool MaxBetKickMode {
			get { return _isMaxKickBetMode; }
			set {
				if (_isMaxKickBetMode == value) {
					return;
				}

				_isMaxKickBetMode = value;
				if (_isMaxKickBetMode) {
					Modes_XpPercentStates_Default ();
					Modes_Dividers_Default ();
					EnableMaxKickBetTooltip ();
				} else {
					Modes_XpPercentStates_Default ();
					Modes_Dividers_Default ();
					DisableMaxKickBetTooltip ();
				}
			}
		}

		/// <summary>
		/// The value is a fraction of the bar. The percent is the bar's value times 100, truncated
		/// to int. In max-bet-kick mode, 0.49 gives 49, which means the default percent state and
		/// dividers "max_bet_25". 0.50 gives the "max_bet" state and "max_bet_50", and 0.80 gives
		/// "max_bet" and "max_bet_75". Above 100 no branch matches, so the previous states stay.
		/// Negative values fall into the default band.
		/// </summary>
		public void SetProgressBarPercent(float value)
		{
			if (_isMaxKickBetMode) {
				ExpProgressBar2.Numeric.Value = value;
				var percentValue = (int)(ExpProgressBar2.Numeric.Value * 100);
				XpPercentText.Text = string.Format ("{0}%", percentValue);
				if (percentValue < MaxBetKick25PercentMark) {
					Modes_XpPercentStates_Default ();
					Modes_Dividers_Default ();
				} else if (percentValue < MaxBetKick50PercentMark) {
					Modes_XpPercentStates_Default ();
					Modes_Dividers_MaxBet25 ();
				} else if (percentValue < MaxBetKick75PercentMark) {
					Modes_XpPercentStates_MaxBet ();
					Modes_Dividers_MaxBet50 ();
				} else if (percentValue <= MaxBetKick100PercentMark) {
					Modes_XpPercentStates_MaxBet ();
					Modes_Dividers_MaxBet75 ();
				}
			} else {
				ExpProgressBar.Numeric.Value = value;
				XpPercentText.Text = string.Format ("{0}%", (int)(ExpProgressBar.Numeric.Value * 100));
			}

			// Only the bar belonging to the current mode stays visible. This runs on every call,
			// so switching MaxBetKickMode takes visual effect on the next call here.
			ExpProgressBar.Visible = !_isMaxKickBetMode;
			ExpProgressBar2.Visible = _isMaxKickBetMode;
		}

		/// <summary>
		/// Picks the blink object for the mode at call time, waits for its "play" animation to
		/// finish, then sends "stop" to that same object. It never sends "play" itself. If the mode
		/// changes during the wait, the stop still goes to the originally chosen bar.
		/// </summary>
		public async void StartBlinkAnimation()
		{
			if (_isMaxKickBetMode) {
				await XP2BlinkingAnimation.WaitForAnimationComplete ("play");
				Modes_Progress2_XPBlinkingAnimation_Stop ();
			} else {
				await XPBlinkingAnimation.WaitForAnimationComplete ("play");
				Modes_Progress_XPBlinkingAnimation_Stop ();
			}
		}

		/// <summary>
		/// Stores the tooltip and adds it as a child of this control. MaxBetKickMode depends on
		/// this having run.
		/// </summary>
		public void SetTooltip(Tooltip tooltip)
		{
			_tooltip = tooltip;
			AddChild(tooltip);
		}

		public void EnableMaxKickBetTooltip()
		{
			_tooltip.EnableMaxBetKick();
		}

		public void DisableMaxKickBetTooltip()
		{
			_tooltip.DisableMaxBetKick();
		}

		/// <summary>
		/// The injected function receives an event name and a cancellation token. UpdateButtons
		/// calls it with "UpAnimationIsDone" and ResetStopToken's token.
		/// </summary>
		public void SetSyncAnimationTask(Func<string, CancellationToken, Task> waitForObjectEvent)
		{
			_waitForObjectEvent = waitForObjectEvent;
		}

		/// <summary>
		/// The order matters: later lookups search inside objects found earlier. For example,
		/// SaleTimerText is found inside SaleBtn, XpPercentText inside XpPercentStates, and
		/// VipLabel inside TRSMode. DataModel is created after all bindings and before
		/// base.InitializeComponents.
		/// </summary>
		protected override void InitializeComponents()
		{
			_modes = _sceneObject.FindById<SceneObject> ("Modes");
			_balansBlinkingAnimation = _modes.FindById<SceneObject> ("BalansBlinkingAnimation");
			_progress = _modes.FindById<Evtero.Scene.V2.Widgets.ProgressBar> ("Progress");
			_progress2 = _modes.FindById<Evtero.Scene.V2.Widgets.ProgressBar> ("Progress2");
			_dividers = _modes.FindById<SceneObject> ("Dividers");
			_saleBtn = _modes.FindById<Evtero.Scene.V2.Widgets.Button> ("SaleBtn");
			// The lambda reads SaleCommand at click time, so callbacks assigned after
			// initialization still take effect. The same holds for every click handler below.
			_saleBtn.Clicked += () => SaleCommand?.Invoke ();
			_buyBtn = _modes.FindById<Evtero.Scene.V2.Widgets.Button> ("BuyBtn");
			_buyBtn.Clicked += () => BuyCommand?.Invoke ();
			_lobbyBtn = _modes.FindById<Evtero.Scene.V2.Widgets.Button> ("LobbyBtn");
			_lobbyBtn.Clicked += () => LobbyCommand?.Invoke ();
			_menuBtn = _modes.FindById<Evtero.Scene.V2.Widgets.Button> ("MenuBtn");
			_menuBtn.Clicked += () => MenuCommand?.Invoke ();
			_menu = _modes.FindById<SceneObject> ("Menu");
			_saleBadge = _modes.FindById<SceneObject> ("SaleBadge");
			_xpPercentStates = _modes.FindById<SceneObject> ("XpPercentStates");
			_coinsText = _modes.FindById<BitmapTextSceneObject> ("CoinsText");
			_levelText = _modes.FindById<BitmapTextSceneObject> ("LevelText");
			_tRSBtn = _modes.FindById<Evtero.Scene.V2.Widgets.Button> ("TRSBtn");
			_tRSBtn.Clicked += () => TrsCommand?.Invoke ();
			_piggyIcon = _modes.FindById<Evtero.Scene.V2.Widgets.Button> ("PiggyIcon");
			_piggyIcon.Clicked += () => PiggyiconCommand?.Invoke ();
			// From here on, lookups search below a previously found button or object rather than
			// below Modes.
			_saleTimerText = _saleBtn.FindById<BitmapTextSceneObject> ("SaleTimerText");
			_newPPBage = _buyBtn.FindById<SceneObject> ("NewPPBage");
			_badgesAnimation = _buyBtn.FindById<SceneObject> ("BadgesAnimation");
			_downA = _buyBtn.FindById<SceneObject> ("DownA");
			_upA = _buyBtn.FindById<SceneObject> ("UpA");
			_downB = _buyBtn.FindById<SceneObject> ("DownB");
			_upB = _buyBtn.FindById<SceneObject> ("UpB");
			_soundBtn = _menu.FindById<Evtero.Scene.V2.Widgets.Button> ("SoundBtn");
			_soundBtn.Clicked += () => SoundCommand?.Invoke ();
			_settingsBtn = _menu.FindById<Evtero.Scene.V2.Widgets.Button> ("SettingsBtn");
			_settingsBtn.Clicked += () => SettingsCommand?.Invoke ();
			_aboutBtn = _menu.FindById<Evtero.Scene.V2.Widgets.Button> ("AboutBtn");
			_aboutBtn.Clicked += () => AboutCommand?.Invoke ();
			_rateUsBtn = _menu.FindById<Evtero.Scene.V2.Widgets.Button> ("RateUsBtn");
			_rateUsBtn.Clicked += () => RateusCommand?.Invoke ();
			_getCoinsBtn = _menu.FindById<Evtero.Scene.V2.Widgets.Button> ("GetCoinsBtn");
			_getCoinsBtn.Clicked += () => GetcoinsCommand?.Invoke ();
			_fullScreen = _menu.FindById<Evtero.Scene.V2.Widgets.Button> ("FullScreen");
			_fullScreen.Clicked += () => FullscreenCommand?.Invoke ();
			_xpPercentText = _xpPercentStates.FindById<BitmapTextSceneObject> ("XpPercentText");
			_tRSMode = _tRSBtn.FindById<SceneObject> ("TRSMode");
			_progressXPBlinkingAnimation = _progress.FindById<SceneObject> ("XPBlinkingAnimation");
			_progress2XPBlinkingAnimation = _progress2.FindById<SceneObject> ("XPBlinkingAnimation");
			_boostedLabel = _badgesAnimation.FindById<SceneObject> ("BoostedLabel");
			_vipLabel = _tRSMode.FindById<SceneObject> ("VipLabel");
			DataModel = new TopPanelModel (this);
			base.InitializeComponents ();
		}

		/// <summary>
		/// Each Modes_* method sends one fixed string event to one child's state machine. The
		/// method name follows the child's nesting under Modes.
		/// </summary>
		public void Modes_TrsOff()
		{
			_modes.StateMachine.SendEvent (new ParamEvent<string> ("trs_off"));
		}

		public void Modes_TrsOn()
		{
			_modes.StateMachine.SendEvent (new ParamEvent<string> ("trs_on"));
		}

		public void Modes_PiggyOn()
		{
			_modes.StateMachine.SendEvent (new ParamEvent<string> ("piggy_on"));
		}

		public void Modes_BalansBlinkingAnimation_Stop()
		{
			_balansBlinkingAnimation.StateMachine.SendEvent (new ParamEvent<string> ("stop"));
		}

		public void Modes_BalansBlinkingAnimation_Play()
		{
			_balansBlinkingAnimation.StateMachine.SendEvent (new ParamEvent<string> ("play"));
		}

		/// <summary>
		/// StartBlinkAnimation calls the Stop methods for both XP progress bars. Play is sent only
		/// by these public methods.
		/// </summary>
		public void Modes_Progress_XPBlinkingAnimation_Stop()
		{
			_progressXPBlinkingAnimation.StateMachine.SendEvent (new ParamEvent<string> ("stop"));
		}

		public void Modes_Progress_XPBlinkingAnimation_Play()
		{
			_progressXPBlinkingAnimation.StateMachine.SendEvent (new ParamEvent<string> ("play"));
		}

		public void Modes_Progress2_XPBlinkingAnimation_Stop()
		{
			_progress2XPBlinkingAnimation.StateMachine.SendEvent (new ParamEvent<string> ("stop"));
		}

		public void Modes_Progress2_XPBlinkingAnimation_Play()
		{
			_progress2XPBlinkingAnimation.StateMachine.SendEvent (new ParamEvent<string> ("play"));
		}

		/// <summary>
		/// The Dividers events are chosen by SetProgressBarPercent's percent bands. MaxBetKickMode
		/// also resets Dividers to "default".
		/// </summary>
		public void Modes_Dividers_Default()
		{
			_dividers.StateMachine.SendEvent (new ParamEvent<string> ("default"));
		}

		public void Modes_Dividers_MaxBet25()
		{
			_dividers.StateMachine.SendEvent (new ParamEvent<string> ("max_bet_25"));
		}

		public void Modes_Dividers_MaxBet50()
		{
			_dividers.StateMachine.SendEvent (new ParamEvent<string> ("max_bet_50"));
		}

		public void Modes_Dividers_MaxBet75()
		{
			_dividers.StateMachine.SendEvent (new ParamEvent<string> ("max_bet_75"));
		}

		/// <summary>
		/// UpdateButtons also sends these sale button events, so its next run replaces a state set
		/// here directly.
		/// </summary>
		public void Modes_SaleBtn_Up()
		{
			_saleBtn.StateMachine.SendEvent (new ParamEvent<string> ("up"));
		}

		public void Modes_SaleBtn_Hide()
		{
			_saleBtn.StateMachine.SendEvent (new ParamEvent<string> ("hide"));
		}

		/// <summary>
		/// These four buy button events are the ones UpdateButtons combines according to the offer
		/// and bonus state.
		/// </summary>
		public void Modes_BuyBtn_Up()
		{
			_buyBtn.StateMachine.SendEvent (new ParamEvent<string> ("up"));
		}

		public void Modes_BuyBtn_UpBig()
		{
			_buyBtn.StateMachine.SendEvent (new ParamEvent<string> ("up_big"));
		}

		public void Modes_BuyBtn_UpBonus()
		{
			_buyBtn.StateMachine.SendEvent (new ParamEvent<string> ("up_bonus"));
		}

		public void Modes_BuyBtn_UpBonusBig()
		{
			_buyBtn.StateMachine.SendEvent (new ParamEvent<string> ("up_bonus_big"));
		}

		public void Modes_BuyBtn_NewPPBage_Hide()
		{
			_newPPBage.StateMachine.SendEvent (new ParamEvent<string> ("hide"));
		}

		public void Modes_BuyBtn_NewPPBage_Show()
		{
			_newPPBage.StateMachine.SendEvent (new ParamEvent<string> ("show"));
		}

		public void Modes_BuyBtn_BadgesAnimation_Static()
		{
			_badgesAnimation.StateMachine.SendEvent (new ParamEvent<string> ("static"));
		}

		public void Modes_BuyBtn_BadgesAnimation_Anim()
		{
			_badgesAnimation.StateMachine.SendEvent (new ParamEvent<string> ("anim"));
		}

		public void Modes_BuyBtn_BadgesAnimation_BoostedLabel_NoBoosted()
		{
			_boostedLabel.StateMachine.SendEvent (new ParamEvent<string> ("no_boosted"));
		}

		/// <summary>
		/// Same event as UpdateBuyCoinsBoosted(true), but sent synchronously through
		/// StateMachine.SendEvent.
		/// </summary>
		public void Modes_BuyBtn_BadgesAnimation_BoostedLabel_Boosted()
		{
			_boostedLabel.StateMachine.SendEvent (new ParamEvent<string> ("boosted"));
		}

		public void Modes_BuyBtn_DownA_Anim()
		{
			_downA.StateMachine.SendEvent (new ParamEvent<string> ("anim"));
		}

		public void Modes_BuyBtn_DownA_Reset()
		{
			_downA.StateMachine.SendEvent (new ParamEvent<string> ("reset"));
		}

		public void Modes_BuyBtn_UpA_Anim()
		{
			_upA.StateMachine.SendEvent (new ParamEvent<string> ("anim"));
		}

		public void Modes_BuyBtn_UpA_Reset()
		{
			_upA.StateMachine.SendEvent (new ParamEvent<string> ("reset"));
		}

		public void Modes_BuyBtn_DownB_Anim()
		{
			_downB.StateMachine.SendEvent (new ParamEvent<string> ("anim"));
		}

		public void Modes_BuyBtn_DownB_Reset()
		{
			_downB.StateMachine.SendEvent (new ParamEvent<string> ("reset"));
		}

		public void Modes_BuyBtn_UpB_Anim()
		{
			_upB.StateMachine.SendEvent (new ParamEvent<string> ("anim"));
		}

		public void Modes_BuyBtn_UpB_Reset()
		{
			_upB.StateMachine.SendEvent (new ParamEvent<string> ("reset"));
		}

		public void Modes_LobbyBtn_Up()
		{
			_lobbyBtn.StateMachine.SendEvent (new ParamEvent<string> ("up"));
		}

		public void Modes_LobbyBtn_UpFConnect()
		{
			_lobbyBtn.StateMachine.SendEvent (new ParamEvent<string> ("up_f_connect"));
		}

		public void Modes_LobbyBtn_Dis()
		{
			_lobbyBtn.StateMachine.SendEvent (new ParamEvent<string> ("dis"));
		}

		public void Modes_MenuBtn_Up()
		{
			_menuBtn.StateMachine.SendEvent (new ParamEvent<string> ("up"));
		}

		public void Modes_Menu_HideMenu()
		{
			_menu.StateMachine.SendEvent (new ParamEvent<string> ("hide_menu"));
		}

		public void Modes_Menu_ShowMenu()
		{
			_menu.StateMachine.SendEvent (new ParamEvent<string> ("show_menu"));
		}

		public void Modes_Menu_ShowMenuFullScreen()
		{
			_menu.StateMachine.SendEvent (new ParamEvent<string> ("show_menu_full_screen"));
		}

		public void Modes_Menu_SoundBtn_UpOn()
		{
			_soundBtn.StateMachine.SendEvent (new ParamEvent<string> ("up_on"));
		}

		public void Modes_Menu_SoundBtn_UpOff()
		{
			_soundBtn.StateMachine.SendEvent (new ParamEvent<string> ("up_off"));
		}

		public void Modes_Menu_SettingsBtn_Up()
		{
			_settingsBtn.StateMachine.SendEvent (new ParamEvent<string> ("up"));
		}

		public void Modes_Menu_AboutBtn_Up()
		{
			_aboutBtn.StateMachine.SendEvent (new ParamEvent<string> ("up"));
		}

		public void Modes_Menu_RateUsBtn_Up()
		{
			_rateUsBtn.StateMachine.SendEvent (new ParamEvent<string> ("up"));
		}

		public void Modes_Menu_GetCoinsBtn_Up()
		{
			_getCoinsBtn.StateMachine.SendEvent (new ParamEvent<string> ("up"));
		}

		public void Modes_Menu_FullScreen_Up()
		{
			_fullScreen.StateMachine.SendEvent (new ParamEvent<string> ("up"));
		}

		public void Modes_SaleBadge_HideSaleBadge()
		{
			_saleBadge.StateMachine.SendEvent (new ParamEvent<string> ("hide_sale_badge"));
		}

		public void Modes_SaleBadge_ShowSaleBadge()
		{
			_saleBadge.StateMachine.SendEvent (new ParamEvent<string> ("show_sale_badge"));
		}

		/// <summary>
		/// SetProgressBarPercent and MaxBetKickMode switch between these two percent-text states.
		/// </summary>
		public void Modes_XpPercentStates_Default()
		{
			_xpPercentStates.StateMachine.SendEvent (new ParamEvent<string> ("default"));
		}

		public void Modes_XpPercentStates_MaxBet()
		{
			_xpPercentStates.StateMachine.SendEvent (new ParamEvent<string> ("max_bet"));
		}

		public void Modes_TRSBtn_Up()
		{
			_tRSBtn.StateMachine.SendEvent (new ParamEvent<string> ("up"));
		}

		public void Modes_TRSBtn_Dis()
		{
			_tRSBtn.StateMachine.SendEvent (new ParamEvent<string> ("dis"));
		}

		public void Modes_TRSBtn_HideButton()
		{
			_tRSBtn.StateMachine.SendEvent (new ParamEvent<string> ("hide_button"));
		}

		/// <summary>
		/// Each TRSMode method sends one tier name to the TRSMode object found inside TRSBtn.
		/// </summary>
		public void Modes_TRSBtn_TRSMode_Bronze()
		{
			_tRSMode.StateMachine.SendEvent (new ParamEvent<string> ("bronze"));
		}

		public void Modes_TRSBtn_TRSMode_Silver()
		{
			_tRSMode.StateMachine.SendEvent (new ParamEvent<string> ("silver"));
		}

		public void Modes_TRSBtn_TRSMode_Gold()
		{
			_tRSMode.StateMachine.SendEvent (new ParamEvent<string> ("gold"));
		}

		public void Modes_TRSBtn_TRSMode_Platinum()
		{
			_tRSMode.StateMachine.SendEvent (new ParamEvent<string> ("platinum"));
		}

		public void Modes_TRSBtn_TRSMode_Diamond()
		{
			_tRSMode.StateMachine.SendEvent (new ParamEvent<string> ("diamond"));
		}

		public void Modes_TRSBtn_TRSMode_RoyalDiamond()
		{
			_tRSMode.StateMachine.SendEvent (new ParamEvent<string> ("royal_diamond"));
		}

		public void Modes_TRSBtn_TRSMode_BlackDiamond()
		{
			_tRSMode.StateMachine.SendEvent (new ParamEvent<string> ("black_diamond"));
		}

		public void Modes_TRSBtn_TRSMode_VipLabel_Hide()
		{
			_vipLabel.StateMachine.SendEvent (new ParamEvent<string> ("hide"));
		}

		public void Modes_TRSBtn_TRSMode_VipLabel_Show()
		{
			_vipLabel.StateMachine.SendEvent (new ParamEvent<string> ("show"));
		}

		/// <summary>
		/// These target the same button that PiggyButton exposes and whose click invokes
		/// PiggyiconCommand.
		/// </summary>
		public void Modes_PiggyIcon_Up()
		{
			_piggyIcon.StateMachine.SendEvent (new ParamEvent<string> ("up"));
		}

		public void Modes_PiggyIcon_RegularPiggy()
		{
			_piggyIcon.StateMachine.SendEvent (new ParamEvent<string> ("regular_piggy"));
		}

		public void Modes_PiggyIcon_CapPiggy()
		{
			_piggyIcon.StateMachine.SendEvent (new ParamEvent<string> ("cap_piggy"));
		}

		public void Modes_PiggyIcon_MaintenancePiggy()
		{
			_piggyIcon.StateMachine.SendEvent (new ParamEvent<string> ("maintenance_piggy"));
		}

		public void Modes_PiggyIcon_LockPiggy()
		{
			_piggyIcon.StateMachine.SendEvent (new ParamEvent<string> ("lock_piggy"));
		}

		public void Modes_PiggyIcon_BalancePiggy()
		{
			_piggyIcon.StateMachine.SendEvent (new ParamEvent<string> ("balance_piggy"));
		}

		public void Modes_PiggyIcon_BalanceCapPiggy()
		{
			_piggyIcon.StateMachine.SendEvent (new ParamEvent<string> ("balance_cap_piggy"));
		}
	}
}
