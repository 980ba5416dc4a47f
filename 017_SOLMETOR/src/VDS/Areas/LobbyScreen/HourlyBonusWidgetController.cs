/*
 * Drives the lobby's hourly bonus widget: it shows the bonus value and countdown, and it handles
 * taps on the bonus and turbo buttons. OnStart runs InitializeAsync, which refreshes the view,
 * installs the button commands on the assigned Lobby and subscribes to promotion changes, so Lobby
 * must be set before the controller starts. Update works out availability from the bonus service's
 * ReadyTime and switches the button and step visuals. While the bonus is not ready, Update keeps a
 * one-second GameTimer whose callback calls Update again, and the timer is killed once the bonus
 * becomes available. MoveWidgetToPopup and MoveDown move the widget between the payment page popup
 * and its lobby parent, and LocationState decides whether a tap opens the payment page or collects
 * the bonus.
 */
namespace VDS.Areas.LobbyScreen
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using XLog;
    using UI.Lobby;
    using SOLMETOR.LobbyScreen;
    using SOLMETOR.Areas.Bonus;
    using SOLMETOR.Areas.Generic;
    using SOLMETOR.Areas.PaymentPage;
    using SOLMETOR.Areas.MachineScreen.Events;
    using SOLMETOR.Areas.MachineScreen.UnlockGame;
    using Evtero;
    using Evtero.Components;
    using Evtero.Ext;
    using Evtero.Graphics;
    using SF.Common;
    using SF.Common.Controllers.Infra;
    using SF.Common.Utils;
    using global::Core.Utils;
    using global::Core.Utils.TasksGraph;
    using BRITEVEX.Arena.Load;
    using BRITEVEX.Shared;
    using BRITEVEX.Shared.API.Model.Lobby.Promotions;
    using BRITEVEX.Shared.Common;
    using BRITEVEX.Shared.Common.Model;
    using BRITEVEX.Shared.Notifications;
    using BRITEVEX.Shared.Payments.Model;
    using BRITEVEX.Shared.Common.Views.Overlays;
    using BRITEVEX.Shared.API.Bonus;
    using BRITEVEX.Shared.API.Model.Lobby;
	using BRITEVEX.Shared.Analytics.EventStreaming.Events;

    [SkipAutoRegistration]
    public class HourlyBonusWidgetController : ControllerBase
	{
        public enum HbLocationState
		{
            Lobby,
            PaymentPage,
            Bonus
        }
        /// <summary>
        /// Both events start with an empty handler, so Invoke needs no null check even when nobody
        /// has subscribed.
        /// </summary>
        public event Action<bool> BonusReady = _ =>
        {
        };
        public event Action PlayAnimation = () =>
        {
        };
        public UI.Lobby.Lobby Lobby;
		private const int TimeToShowHowrlyBonusInfo = 3000;
		/// <summary>
		/// Converts the service's collection counter into the number of collections left, for
		/// example Counter 2 gives 5 - 2 = 3.
		/// </summary>
		private const int RegularToMegaBonusCount = 5;

		public bool IsBonusReady
		{
			get
			{
				return this._isBonusReady;
			}
			// BonusReady is raised before the field is stored, so handlers that read IsBonusReady
			// still see the old value. The event fires on every assignment, including when the
			// value does not change.
			set
			{
				this.BonusReady.Invoke(value);
				this._isBonusReady = value;
			}
		}

		public HbLocationState LocationState { get; private set; }

		public HourlyBonusWidgetController(GameSession gameSession, SpecialBonusService specialBonusService, LocalNotificationsScheduler localNotificationsScheduler, CommandFactory commandFactory, AppEventAggregator appEventAggregator, Navigator navigator, NavigationStack navigationStack, Game game, ControllerFactory controllerContext, IOverlayFactory overlayFactory, BonusApi bonusApi, ExecutionStrategies executionStrategies, SF.Common.EventStreaming.IEventStreaming eventStreaming, BRITEVEX.Shared.UIFactory uiFactory)
		{
			this._specialBonusService = specialBonusService;
			this._localNotificationsScheduler = localNotificationsScheduler;
			this._commandFactory = commandFactory;
			this._appEventAggregator = appEventAggregator;
			this._navigator = navigator;
			this._navigationStack = navigationStack;
			this._game = game;
			this._gameSession = gameSession;
			this._controllerContext = controllerContext;
			this._overlayFactory = overlayFactory;
			this._bonusApi = bonusApi;
			this._executionStrategies = executionStrategies;
			this._eventStreaming = eventStreaming;
			this._uiFactory = uiFactory;
		}

		protected override void OnInitialize()
		{
			this._showGenericPopupCommand = this._commandFactory.Get<ShowGenericPopupCommand<Unit>>();
			this._openPPPopupCommand = this._commandFactory.Get<OpenPaymentPageCommand>();
		}

		public void ShowTurboPromotion()
		{
			if (this._gameSession.Promotions.IsEnabled(GamePromotion.TurboSpins))
			{
				this.Lobby.HourlyBonusContainer_HourlyBonus_TurboBtn_Up();
				return;
			}
			this.Lobby.HourlyBonusContainer_HourlyBonus_TurboBtn_Hide();
		}

		public void UpdateWidgetView()
		{
			this.Update();
		}

		private void HideTurboPromotion()
		{
			// Plays the hide animation only when the turbo button's state machine has an active
			// state with id "up".
			if (this.Lobby.TurboBtn.StateMachine.GetActiveStates().Any((Evtero.Fsm.AbstractState s) => s.Id == ("up")))
			{
				this.Lobby.HourlyBonusContainer_HourlyBonus_TurboBtn_HideAnim();
			}
		}

		private async Task InitializeAsync()
		{
			var graphBuilder = new TasksGraphBuilder();
			graphBuilder.Node("Update").Result(() => { Update(); });
			graphBuilder.Node("Show Turbo Promotions").Result(() => ShowTurboPromotion());


			graphBuilder.Node("Configuring Lobby").Result(()
										=> Lobby.HourlybonusCommand = async () =>
										{
											_appEventAggregator.UISound.OnNext("spin_click");
											// Disabling the button blocks repeated taps while the
											// flow runs. Both branches make it touchable again.
											Lobby.HourlyBonusBtn.IsTouchable = false;

											// In the lobby, a tap opens the payment page instead
											// of collecting. MoveWidgetToPopup sets PaymentPage,
											// so a tap on the widget inside that popup takes the
											// collect branch.
											if (LocationState == HbLocationState.Lobby)
											{
												DispatchBubblingEvent(new LobbyTutorialEvent(false));
												var ppTask = _openPPPopupCommand.Execute(Parent
													, TransactionSourceType.HourlyBonus, StopToken);

												// The button is re-enabled after one second, before
												// the payment page task finishes, so the lobby stays
												// responsive while the page is open.
												await Task.Delay(1000);

												if (!_isAvailable)
													ShowError();

												Lobby.HourlyBonusBtn.IsTouchable = true;

												await ppTask;
											}
											else
											{
												if (_isAvailable)
												{
													// The first-collect analytics event is sent only
													// while the session flag is false, and the flag is
													// then set so the event is not sent again.
													if (!_gameSession.IsFirstCollectBonus)
													{
														_eventStreaming.SendEvent(new FirstTimeCollectBonusEvent(DateTime.Now.ToUnixTimeTotalMilliseconds()));
														_gameSession.IsFirstCollectBonus = true;
													}

													if (_gameSession.BonusModel.BonusType == BonusType.SpecialBonus)
													{
														// The service is given the error, already-collected
														// and animated-success callbacks, and it calls
														// whichever one matches the result of the collect.
														await _specialBonusService.Collect(ViewContext, ShowError, ShowAlreadyCollectedPopup, ShowCollectedWithAnimation, StopToken);
													}
													else if(_gameSession.BonusModel.BonusType == BonusType.Bonanza)
                                                    {
                                                        // Lobby sound is muted before the Bonanza controller
                                                        // is created. That controller reports back through
                                                        // the four callbacks assigned here.
                                                        _appEventAggregator.SetLobbySoundVolume.OnNext(0f);
														var result = await this.CreateAndAddController<BonanzaBonusController, double>(_controllerContext, _overlayFactory, bonanzaCtrl =>
														{
															bonanzaCtrl.ShowHourlyPopupError = ShowHourlyPopupError;
															bonanzaCtrl.ShowAlreadyCollectedPopup = ShowAlreadyCollectedPopup;
															bonanzaCtrl.ShowCollectedWithTimer = ShowCollectedWithTimer;
															bonanzaCtrl.UpdateCallback = Update;
														});
                                                        DispatchBubblingEvent(new BubblingEvent(new ShowRateUsPopupEvent(), false));
                                                    }

													// For any bonus type, once the bonus was available,
													// the next bonus notification is scheduled using the
													// session's current bonus model.
													_localNotificationsScheduler.ScheduleBonusNotification(
														_gameSession.BonusModel, _gameSession.LoginMode, _gameSession.UserInfo.first_name);
													DispatchBubblingEvent(new UpdateGameFeatureEvent());
												}
												else
													ShowError();

												Lobby.HourlyBonusBtn.IsTouchable = true;
												Update();
											}
										});

			graphBuilder.Node("Configuring Lobby").Result(()
				=> Lobby.TurboCommand = ()
				       => EnableTurboTooltip(!_enabledHourlyBonusTooltip));

			graphBuilder.Node("Configuring Lobby").Result(()
										=> _gameSession.PromotionsChanged +=
																			 OnPromotionsChanged);
			// DisposeToken is passed in as the start cancellation. A failure in any node is logged
			// here and rethrown to OnStart.
			var currentTasks = graphBuilder?
				.WithStartCancellation(DisposeToken)
				.WithLogger(Log)
				.Build();
			try
			{
				Log.Info("Start Loading Graph Tasks.");
				await currentTasks.RunAllTasks();
				Log.Info("Loading Gpraph Tasks completed.");
			}
			catch (Exception e)
			{
				Log.Error("HourlyBonus exception occured", e);
				throw;
			}
		}

		protected override async void OnStart()
		{
			// InitializeAsync runs under the ExecuteOnException strategy, and the strategy's
			// handler logs the exception and returns true. This is async void, so the base class
			// does not wait for it.
			await Exec.AsyncBlock<LoadingResult>(async ()
				                                           =>
				{
					await InitializeAsync();
					return LoadingResult.Success;
				})
				.With(function => _executionStrategies.ExecuteOnException(function, ()
											                                    => Task.Run(() => { }),
					exception =>
					{
						Log.Error("Hourly Bonus exception occured", exception);
						return true;
					}, LoadingResult.UnexpectedError))
				.Build();
		}

		private async void OnPromotionsChanged()
		{
			// The turbo button is refreshed first, then the hourly bonus is fetched again. If the
			// fetch fails, the error is swallowed and the existing session bonus model stays as it
			// is.
			ShowTurboPromotion();
			try
			{
				var activeHourlyBonus = await _bonusApi.GetHourlyBonus();
				_gameSession.UpdateBonus(activeHourlyBonus);
				UpdateWidgetView();
			}
			catch
			{
				// ignored
			}
		}

		private void EnableTurboTooltip(bool value)
		{
			_enabledHourlyBonusTooltip = value;
			if (value)
				ShowTurboTooltip();
			else
				HideTurboTooltip();
		}

		private void ShowTurboTooltip()
		{
			Lobby.HourlyBonusContainer_HourlyBonus_TooltipTurbo();
			// Each tooltip gets its own touch hook, and the hook's Canceled event hides the
			// tooltip again.
			_touchHook = new TouchHook("TurboTooltip", _navigator, _navigationStack, _game.Platform.GameThreadEnvironment);
			_touchHook.Canceled += HideTurboTooltip;
			_touchHook.Add(true);
		}

		private void HideTurboTooltip()
		{
			_enabledHourlyBonusTooltip = false;
			Lobby.HourlyBonusContainer_HourlyBonus_TooltipHide();
			DisposeTouchHook();
		}

		private void DisposeTouchHook()
		{
			if (_touchHook != null)
			{
				// The controller unsubscribes before disposing the hook, and the field is then set
				// to null, so calling this a second time does nothing.
				_touchHook.Canceled -= HideTurboTooltip;
				_touchHook.Dispose();
				_touchHook = null;
			}
		}

		/// <summary>
		/// The Bonanza controller calls this after a collect. It also shows the turbo button and
		/// the progress visual.
		/// </summary>
		private void ShowCollectedWithTimer(int value, int index)
		{
			ShowCollected(value, index);
			ShowTurboPromotion();
			Lobby.HourlyBonusContainer_HourlyBonus_Progress();
		}

		private async Task ShowCollectedWithAnimation(int value, int index)
		{
			ShowCollected(value, index);
			await PlayCoinAnimation();
		}

		private async Task PlayCoinAnimation()
		{
			// A linked source lets either StopToken or StopCoinsAnimation cancel the animation
			// waits.
			_coninsAnimToken = CancellationTokenSource.CreateLinkedTokenSource(StopToken);
			var animation = _uiFactory.CreateAndInitialize<CoinsAnimation>();
			Lobby.CoinAnimationPlace.AddChild(animation);
			animation.Modes_Hide();

			Lobby.IsAnimationPlaying = true;
			PlayAnimation?.Invoke();

			try
			{
				// Cancellation and other errors are swallowed, so the cleanup after the try block
				// always runs. When TRS is enabled, the "play_trs" mode is played instead of
				// "play".
				await Task.Delay(200, _coninsAnimToken.Token);
				await Task.WhenAll(
					animation.Modes.WaitForAnimationComplete(_gameSession.IsTrsEnabled ? "play_trs" : "play", _coninsAnimToken.Token),
					Lobby.HourlyBonusBtn.WaitForAnimationComplete("animation", _coninsAnimToken.Token));
			}
			catch
			{
				// ignored
			}

			ShowTurboPromotion();

			StopCoinsAnimation();
			Lobby.IsAnimationPlaying = false;

			// The animation is removed and disposed on the game thread.
			Lobby.Game.Platform.GameThreadEnvironment.MarshalAsync(
				() => Lobby.CoinAnimationPlace.RemoveChild(animation, ComponentRemoveMode.Dispose));
		}

		public void StopCoinsAnimation()
		{
			// The token is cancelled only when a source exists and has not been cancelled yet.
			if (_coninsAnimToken != null && !_coninsAnimToken.IsCancellationRequested)
				_coninsAnimToken?.Cancel();
		}

		private void ShowCollected(int value, int index)
		{
			// The collected-bonus tooltip gets the number of collections left, for example index 1
			// gives 4.
			ShowAfterBonus(value, RegularToMegaBonusCount - index);
			Update();
		}

		/// <summary>
		/// async void: the tooltip stays up for TimeToShowHowrlyBonusInfo, counted on the game
		/// frame pulse. If StopToken cancels the wait, the tooltip is still hidden.
		/// </summary>
		public async void ShowBeforeBonus(int value, int index)
		{
			SetData(value, index);
			Lobby.HourlyBonusContainer_HourlyBonus_TooltipBeforeBonus();
			try
			{
				await GameTimer.Wait(TimeToShowHowrlyBonusInfo, Lobby.Game.FramePulse, StopToken);
			}
			catch (OperationCanceledException)
			{
			}
			Lobby.HourlyBonusContainer_HourlyBonus_TooltipHide();
		}

		public async void ShowAfterBonus(int value, int index)
		{
			SetData(value, index);
			Lobby.HourlyBonusContainer_HourlyBonus_TooltipAfterBonus();
			try
			{
				await GameTimer.Wait(TimeToShowHowrlyBonusInfo, Lobby.Game.FramePulse, StopToken);
			}
			catch (OperationCanceledException)
			{
			}
			Lobby.HourlyBonusContainer_HourlyBonus_TooltipHide();
		}

		private void SetData(int value, int index)
		{
			Lobby.DataModel.Prize = value.ToCommaSeparatedString();
			Lobby.DataModel.CollectionsCount = index.ToCommaSeparatedString();
		}

		private void ShowError()
		{
			Update();
			// Failure paths refresh the widget and show the before-bonus tooltip with the current
			// value and the collections left.
			ShowBeforeBonus(_specialBonusService.Value, RegularToMegaBonusCount - _specialBonusService.Counter);
		}

		private async Task ShowAlreadyCollectedPopup()
		{
			await ShowPopup("The bonus was already collected");
		}

		private async void ShowHourlyPopupError()
		{
			await ShowPopup("Something went wrong");
		}

		private async Task ShowPopup(string text)
		{
		    await _showGenericPopupCommand.Execute(ViewContext, StopToken, "Bonus", text, new[] { "Ok" });
        }

		/// <summary>
		/// async void: callers do not wait for the refresh. The method first switches to the game's
		/// context before it touches the Lobby data model.
		/// </summary>
		private async void Update()
		{
			await SwitchContext.To(Lobby.Game);
			Lobby.DataModel.HourlyBonusValue = _specialBonusService.Value.ToShortenedString(4);
			// The bonus counts as available only when the current local time is strictly later
			// than ReadyTime.
			_isAvailable = DateTime.Now > _specialBonusService.ReadyTime;

			if (_isAvailable)
			{
				KillBonusTimer();
				// Because of this guard, the button transition is posted only on the change to
				// ready. In the lobby it posts "up", and in any other location it posts
				// "transitin_to_up2".
				if (!IsBonusReady)
				{
					IsBonusReady = true;
					switch (LocationState)
					{
						case HbLocationState.Lobby:
                            Lobby.HourlyBonusBtn.PostStateMachineEvent("up");
                            break;
						default:
						    Lobby.HourlyBonusBtn.PostStateMachineEvent("transitin_to_up2");
							break;
					}
				}

				// When the bonus is ready, the next step blinks. For example, Counter 0 gives
				// "show_blinking_1part" and Counter 2 gives "show_blinking_3parts".
				var showCounter = _specialBonusService.Counter + 1;
				Lobby.HBSteps.PostStateMachineEvent($"show_blinking_{showCounter}part{(showCounter > 1 ? "s" : "")}");

				// From the fourth collection on, boost visuals are hidden while the bonus is
				// ready.
				if (_specialBonusService.Counter >= 4)
					HideBonusBoost();
				else
					ShowBonusBoost();
			}
			else
			{
				IsBonusReady = false;
				if (!Lobby.IsAnimationPlaying)
					Lobby.HourlyBonusContainer_HourlyBonus_Progress();

				// While waiting, the completed steps are shown. For example, Counter 1 gives
				// "show_1part" and Counter 0 gives "show_0parts".
				Lobby.HBSteps.PostStateMachineEvent(
					$"show_{_specialBonusService.Counter}part{(_specialBonusService.Counter == 1 ? "" : "s")}");

				ShowBonusBoost(_specialBonusService.Counter >= 4);

				// The timer is created only when none exists, so Update calling itself every tick
				// does not stack timers.
				RunBonusTimer();
			}
		}

		private void ShowBonusBoost(bool bonanzaAnimation = false)
		{
			// Boost visuals need the BonusBoost feature. BonusBoostUnlock then chooses between the
			// unlock mode and the lock mode.
			if (_gameSession.IsFeatureEnabled(GameFeature.BonusBoost))
			{
				Lobby.HourlyBonusContainer_HourlyBonus_BoostOn();
				if (_gameSession.IsFeatureEnabled(GameFeature.BonusBoostUnlock))
					Lobby.HourlyBonusContainer_HourlyBonus_Steps_Boost_BoostModes_BonusBoostUnlock();
				else
					Lobby.HourlyBonusContainer_HourlyBonus_Steps_Boost_BoostModes_BonusBoostLock();

				if (bonanzaAnimation)
					Lobby.HourlyBonusContainer_HourlyBonus_Steps_Boost_Changing();
				else
					Lobby.HourlyBonusContainer_HourlyBonus_Steps_Boost_Default();
			}
			else
			{
				HideBonusBoost();
			}
		}

		private void HideBonusBoost()
		{
			Lobby.HourlyBonusContainer_HourlyBonus_Steps_Boost_BoostModes_BonusBoostOff();
			Lobby.HourlyBonusContainer_HourlyBonus_BoostOff();
		}

		private void RunBonusTimer()
		{
			if (_bonusTimer == null)
			{
				_bonusTimer = new GameTimer(0f, 1000f);
				// Each Elapsed tick runs UpdateBonusTimer, which calls Update, and Update kills
				// this timer once the bonus is available.
				_bonusTimer.Elapsed += UpdateBonusTimer;
			}
		}

		private void UpdateBonusTimer()
		{
			// The countdown text is written only while ReadyTime is still in the future and is
			// formatted as hh:mm:ss. For example, 1 h 5 min 9 s left shows "01:05:09".
			if (_specialBonusService.ReadyTime > DateTime.Now)
			{
				Lobby.DataModel.HourlyBonusTimer = (_specialBonusService.ReadyTime - DateTime.Now).ToString(@"hh\:mm\:ss");
				Lobby.DataModel.HourlyBonusValue = _specialBonusService.Value.ToShortenedString(4);
			}
			Update();
		}

		private void KillBonusTimer()
		{
			if (_bonusTimer != null)
			{
				// The timer is stopped and unsubscribed, and the field is set to null, so the next
				// RunBonusTimer creates a fresh timer.
				_bonusTimer.Stop();
				_bonusTimer.Elapsed -= UpdateBonusTimer;
				_bonusTimer = null;
			}
		}

		public void BlinkOnShow()
		{
			if (IsBonusReady)
				Lobby.HourlyBonusContainer_HourlyBonus_TransitinToUp2();
		}

		public void MoveDown()
		{
			// The widget goes back to the parent saved by MoveWidgetToPopup, or to Lobby when no
			// parent was saved, and lobby tap behaviour is restored.
			LocationState = HbLocationState.Lobby;
			Lobby.HourlyBonus.ExtractedFromParent();
			(_hbParent ?? Lobby).AddChild(Lobby.HourlyBonus);
			if (IsBonusReady)
				Lobby.HourlyBonusContainer_HourlyBonus_Up();

			Lobby.HourlyBonusContainer_HourlyBonus_TooltipHide();
		}

		public void MoveWidgetToPopup(Evtero.Scene.V2.SceneObject sceneObject)
		{
			LocationState = HbLocationState.PaymentPage;
			// The current parent is saved before the widget is extracted, so MoveDown can put it
			// back. A VertexColor effect is added only when the widget has none.
			_hbParent = Lobby.HourlyBonus.Parent;
			Lobby.HourlyBonus.ExtractedFromParent();
			if (Lobby.HourlyBonus.Effect == null)
				Lobby.HourlyBonus.Effect = new VertexColor(Lobby.HourlyBonus.RenderSupport);
			sceneObject.AddChild(Lobby.HourlyBonus);
		}

		protected override void OnStop()
		{
			// Undoes everything that start and tooltip handling set up: the animation, the touch
			// hook, the timer, the promotions subscription, the saved parent and both Lobby
			// commands.
			StopCoinsAnimation();
			DisposeTouchHook();
			KillBonusTimer();
			_gameSession.PromotionsChanged -= OnPromotionsChanged;
			_hbParent = null;
			Lobby.TurboCommand = null;
			Lobby.HourlybonusCommand = null;
		}

		protected override void OnDispose()
		{
			_showGenericPopupCommand = null;
			_openPPPopupCommand = null;
			Lobby = null;
		}

		/// <summary>
		/// Later popups and collect calls then use the given controller's canvas and view context.
		/// </summary>
		public void UpdateCanvasAndViewContext(ControllerBase controller)
		{
			SetCanvas(controller.Canvas);
			SetViewContext(controller.ViewContext);
		}

		private static readonly Logger Log = LogManager.Default.GetLogger("HourlyBonusWidgetController");
		private readonly SpecialBonusService _specialBonusService;
		private readonly LocalNotificationsScheduler _localNotificationsScheduler;
		private readonly CommandFactory _commandFactory;
		private readonly AppEventAggregator _appEventAggregator;
		private readonly Navigator _navigator;
		private readonly NavigationStack _navigationStack;
		private readonly Game _game;
		private readonly GameSession _gameSession;
		private readonly ControllerFactory _controllerContext;
		private readonly IOverlayFactory _overlayFactory;
		private readonly BonusApi _bonusApi;
		private readonly ExecutionStrategies _executionStrategies;
		private readonly SF.Common.EventStreaming.IEventStreaming _eventStreaming;
		private readonly BRITEVEX.Shared.UIFactory _uiFactory;
		private GameTimer _bonusTimer;
		private bool _isAvailable;
		private Evtero.Scene.V2.SceneObject _hbParent;
		private bool _isBonusReady;
		private ShowGenericPopupCommand<Unit> _showGenericPopupCommand;
		private bool _enabledHourlyBonusTooltip;
		private OpenPaymentPageCommand _openPPPopupCommand;
		private TouchHook _touchHook;
		private CancellationTokenSource _coninsAnimToken;
    }
}
