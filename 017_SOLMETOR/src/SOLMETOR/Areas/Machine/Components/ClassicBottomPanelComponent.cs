/*
 * Runs a slot machine's bottom panel: the spin/stop switch, bet and max-bet buttons, the info
 * button, the info panel text and the win-amount display. OnInitialize builds the button controls
 * over GameEnvironment.BottomPanel, wraps the state machine's MakeRequestToBonus animation and
 * weakly subscribes to the machine event aggregator. OnStart attaches button, bet and reel-state
 * handlers and OnStop detaches them, while OnDispose releases the subscriptions, touch hook, reel
 * provider and controls. Reel callbacks keep _spinStopped and _currentResponse current, and the
 * enable logic reads both to keep controls closed during spins, autospins and remaining free
 * spins. Win values arrive from aggregator events, HandleEvent and the Stop state, and
 * SetWinAmount either animates them or writes them at once.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Controllers.Events;
using SOLMETOR.UI;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Events;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using Bet = BRITEVEX.Machines.Bet;
using BRITEVEX.Machines.Slots;
using BRITEVEX.Machines.Slots.Components.Autospins;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.InfoPanel;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Utils;
using UI.Common;
using Core.Controllers.Infra.Events;
using ReelBaseEvent = SOLMETOR.Controllers.Events.WinAmountEvent;
using ReelsEngine.BaseGame.StateMachine;

namespace SOLMETOR.Areas.Machine.Components
{
    public class ClassicBottomPanelComponent : SlotComponentBase
    {
        /// <summary>
        /// Cap on HasSeenMaxBetCounterThisSession; once it reaches 3, CanSeeMaxBetTooltip is false
        /// and a max-bet click on a bet that is already max starts a spin instead.
        /// </summary>
        private const int MaxBetTooltipsPerSession = 3;
        /// <summary>
        /// Upper bound for the ShowMaxBetUI counter: the max-bet label shows only while the value
        /// is 0 to 9, and -1 or 10 and above hide it and stop the counting.
        /// </summary>
        private const int MaxSpinsToShowMaxBetUI = 10;

        /// <summary>
        /// {0} is the line count, {1} the per-line bet as a shortened string, {2} is "S" when there
        /// is more than one line and empty otherwise.
        /// </summary>
        protected const string BetInfoFormat = "PLAYING {0} LINE{2} AT {1} PER LINE. GOOD LUCK!";

        private readonly Game _game;
        protected readonly MachinesEventAggregator _eventAggregator;
        protected readonly BetManager _betManager;
        private readonly AppSettings _appSettings;
        private readonly GameSession _gameSession;
        private readonly GamerSettings _gamerSettings;
        private readonly AppEventAggregator _appEventAggregator;
        private readonly SessionEventAggregator _sessionEventAggregator;
        private readonly Navigator _navigator;
        private readonly NavigationStack _navigationStack;
        /// <summary>
        /// Created in OnInitialize, not in the constructor, and its events are attached in OnStart,
        /// so OnInitialize must run before OnStart.
        /// </summary>
        private IReelStateProvider _reelStateProvider;

        /// <summary>
        /// Only stores dependencies; no panel or control work happens until OnInitialize.
        /// </summary>
        public ClassicBottomPanelComponent(Game game, MachinesEventAggregator eventAggregator, BetManager betManager, AppSettings appSettings,
            GameSession gameSession, GamerSettings gamerSettings, AppEventAggregator appEventAggregator, SessionEventAggregator sessionEventAggregator,
            Navigator navigator, NavigationStack navigationStack)
        {
            _game = game;
            _eventAggregator = eventAggregator;
            _betManager = betManager;
            _appSettings = appSettings;
            _gameSession = gameSession;
            _gamerSettings = gamerSettings;
            _appEventAggregator = appEventAggregator;
            _sessionEventAggregator = sessionEventAggregator;
            _navigator = navigator;
            _navigationStack = navigationStack;
        }

        protected InfoPanelControl _infoPanel;

        protected IButtonControl _spinButton;
        protected IButtonControl _stopButton;
        private IButtonControl _maxBetButton;
        private IButtonControl _increaseBetButton;
        private IButtonControl _decreaseBetButton;
        private IButtonControl _infoButton;

        protected ControlGroup _controls;
        protected ControlSwitch _controlSwitch;
        /// <summary>
        /// While true, ShowInfoPanel drops incoming messages; the info button sets it and
        /// LockInfoPanel(false) clears it.
        /// </summary>
        private bool _infoPanelLocked;
        /// <summary>
        /// Tooltips shown by this instance; CanSeeMaxBetTooltip allows one only while this is 0.
        /// </summary>
        private int _maxBetTooltipCounter;
        private bool _hasUpState;

        /// <summary>
        /// Last init or spin response; null until InitGameResponse or SpinResponse fires, so every
        /// FreeSpins check first tests it for null.
        /// </summary>
        protected SpinResponseEx _currentResponse;
        
        /// <summary>
        /// True from SpinStopped until the next SpinStarted; EnableBottomPanel refuses to enable
        /// while it is false and MaxBetButtonClicked treats false as a running spin.
        /// </summary>
        private bool _spinStopped;
        protected Animator _animator;

        /// <summary>
        /// Token source for the delay in ClearWinAmount; each call cancels the previous one before
        /// creating a new one.
        /// </summary>
        private CancellationTokenSource _winAnimCancellation;

        /// <summary>
        /// Exists only while the max-bet tooltip is shown; its Canceled event hides the tooltip,
        /// and HideMaxBetTooltip and OnDispose dispose it.
        /// </summary>
        private TouchHook _touchHook;
        /// <summary>
        /// Last value given to SetWinAmount, used as the start of the animation when fromZero is
        /// false.
        /// </summary>
        private double _winAmount;

        public BottomPanel BottomPanel { get; private set; }

        /// <summary>
        /// Write-only; stores the shortened string in DataModel.Bet, so BottomPanel must be
        /// assigned by OnInitialize before any set.
        /// </summary>
        public double TotalBet
        {
            set { BottomPanel.DataModel.Bet = value.ToShortenedString(); }
        }

        /// <summary>
        /// isStopped and win are taken from the callers that pass them; the display depends on
        /// anim and fromZero only.
        /// </summary>
        public void SetWinAmount(double value, bool anim = true, bool fromZero = true, bool isStopped = false, bool win = false)
        {
            // Zero or negative values never animate, e.g. SetWinAmount(0) ends the running action,
            // writes 0 and hides the win text.
            if (value <= 0)
            {
                anim = false;
                fromZero = true;
            }

            if (anim)
            {
                // With fromZero false the count continues from the shown value, e.g. 200 then a
                // resumed 500 interpolates 200 to 500; with true it restarts at 0.
                double startValue = fromZero ? 0f : _winAmount;
                // Each interpolated value is written to DataModel.Win as a shortened string until
                // the action reaches the target.
                _animator.LinearInterpolation(1500,
                    startValue,
                    value,
                    v => BottomPanel.DataModel.Win = v.ToShortenedString());
            }
            else
            {
                // Ends any running interpolation first so a later step of it cannot overwrite the
                // value written on the next line.
                _animator.CurrentAction()?.End();
                BottomPanel.DataModel.Win = value.ToShortenedString();
            }
            
            // Stored in both branches so that the next resumed call starts from this value.
            _winAmount = value;
            // The win text is visible only for amounts above zero.
            BottomPanel.WinText.Visible = value > 0;
        }

        #region SlotComponentBase implementation

        protected override void OnInitialize()
        {
            var sm = GameEnvironment.GameStateMachine;
            // Entering Idle reopens the controls, subject to the checks in EnableBottomPanel.
            sm.Idle.Entered += EnableBottomPanel;


            //Fix for moving MakeRequestToBonusAction when some events are sent on Entered of the transition
            var existingAnimation = sm.MakeRequestToBonus.Action;
            // The first step closes the panel before any bonus request work: it marks the spin
            // stopped, disables all controls and the spin button, and stops the
            // reel_spin_background sound if the sound exists.
            var requestToBonusActions = new List<AbstractIntervalAction>
            {
                new FuncIntervalAction(() =>
                {
                    // Runs the spin-stopped logic so _spinStopped is true and the right side panel
                    // and room selector events go out before the bonus request.
                    ReelStateProviderOnSpinStopped();
                    DisableBottomPanel();
                    _spinButton.Disable();
                    var reelSpinSound = GameEnvironment.Sounds.FindById<StreamingSceneObject>("reel_spin_background");
                    if (reelSpinSound != null)
                    {
                        reelSpinSound.Stop();
                    }
                }, true)
            };

            if (existingAnimation != null)
            {
                requestToBonusActions.Add(existingAnimation);
            }

            // The factory builds a new SequenceInterval on each call, but every sequence wraps the
            // same action instances from the list.
            sm.MakeRequestToBonus.SetLazyAnimation(() => new SequenceInterval(requestToBonusActions));

            // Starting as stopped lets Idle enable the panel before any spin has happened.
            _spinStopped = true;
            _maxBetTooltipCounter = 0;

            _controls = new ControlGroup();

            BottomPanel = GameEnvironment.BottomPanel;
            _reelStateProvider = new DefaultReelStateProvider(GameEnvironment.GameStateMachine);

            _infoPanel = new InfoPanelControl(BottomPanel, _game);

            // Spin and stop wrap the same SpinButton view with different state names; the
            // ControlSwitch below decides which of them is current.
            _spinButton = new ButtonControl(BottomPanel.SpinButton, "up", "dis");
            _stopButton = new ButtonControl(BottomPanel.SpinButton, "up_stop", "dis_stop");
            _maxBetButton = new ButtonControl(BottomPanel.MaxBet, "up", "dis");
            _increaseBetButton = new ButtonControl(BottomPanel.BetIncrease, "up", "dis");
            _decreaseBetButton = new ButtonControl(BottomPanel.BetDecrease, "up", "dis");
            _infoButton = new ButtonControl(BottomPanel.Info, "up", "dis");

            _controlSwitch = new ControlSwitch(_spinButton, _stopButton);

            // Enable, Disable, Save/Restore and Locked on the group act on all six entries; the
            // spin button is also enabled and disabled directly elsewhere.
            _controls.Add(_infoPanel, _controlSwitch, _maxBetButton, _increaseBetButton, _decreaseBetButton, _infoButton);

            GameEnvironment.TickableObject.AddChild(BottomPanel);

            // Weak subscriptions; each returned handle is kept in a field and disposed in
            // OnDispose.
            _enableBottomPanelWeakSubscribe = _eventAggregator.EnableBottomPanel.WeakSubscribe(this, (h, m) =>
            {
                EnableBottomPanel();
            });

            _disableBottomPanelWeakSubscribe = _eventAggregator.DisableBottomPanel.WeakSubscribe(this, (h, m) =>
            {
                DisableBottomPanel();
            });

            _enableRightSidePanelWeakSubscribe = _eventAggregator.EnableRightSidePanel.WeakSubscribe(this, (h, d) =>
            {
                EnableRightSidePanel(d);
            });

            _disableRightSidePanelWeakSubscribe = _eventAggregator.DisableRightSidePanel.WeakSubscribe(this, (h, d) =>
            {
                DisableRightSidePanel();
            });

            _forceUnlockBottomPanelWeakSubscribe = _eventAggregator.ForceUnlockBottomPanel.WeakSubscribe(this, (h, d) =>
            {
                ForceUnlock();
            });

            _saveBottomPanelStatesWeakSubscribe = _eventAggregator.SaveBottomPanelStates.WeakSubscribe(this, (h, d) =>
            {
                SaveBottomPanelStates();
            });

            _restoreBottomPanelStatesWeakSubscribe = _eventAggregator.RestoreBottomPanelStates.WeakSubscribe(this, (h, d) =>
            {
                RestoreBottomPanelStates();
            });

            _showInfoPanelWeakSubscribe = _eventAggregator.ShowInfoPanel.WeakSubscribe(this, (h, message) =>
            {
                ShowInfoPanel(message);
            });

            _resetInfoPanelPriorityWeakSubscribe = _eventAggregator.ResetInfoPanelPriority.WeakSubscribe(this, (h, message) =>
            {
                _infoPanel.ResetPriorityToDefault();
            });

            _hideInfoPanelPanelWeakSubscribe = _eventAggregator.HideInfoPanel.WeakSubscribe(this, (h, d) =>
            {
                HideInfoPanel();
            });

            _lockInfoPanelPanelWeakSubscribe = _eventAggregator.LockInfoPanel.WeakSubscribe(this, (h, flag) =>
            {
                LockInfoPanel(flag);
            });

            // Plain win amounts animate from zero.
            _setWinAmountPanelWeakSubscribe = _eventAggregator.SetWinAmount.WeakSubscribe(this, (h, amount) =>
            {
                SetWinAmount(amount);
            });
            // Resumed amounts animate from the currently shown value, e.g. after a restored
            // session.
            _setResumedWinAmountWeakSubscribe = _eventAggregator.SetResumedWinAmount.WeakSubscribe(this, (h, amount) =>
            {
                SetWinAmount(amount, true, false);
            });

            // Forced amounts skip the animation and are written at once.
            _setForcedWinAmountWeakSubscribe = _eventAggregator.SetForcedWinAmount.WeakSubscribe(this, (h, amount) =>
            {
                SetWinAmount(amount, false);
            });

            _tournamentWeakSubscribe = _sessionEventAggregator.Tournament.WeakSubscribe(this, (h, data) =>
            {
            });

            // A normal event subscription, removed in OnDispose.
            _gamerSettings.ShowMaxBetUI.ValueChanged += OnShowMaxBetValueChanged;

            // Writes the initial bet text before the spin button is enabled and the total bet
            // shown.
            UpdateInfoPanel();
            _spinButton.Enable();
            TotalBet = _betManager.TotalBet;
            // The animator must exist before SetWinAmount(0) below, because SetWinAmount always
            // uses it.
            _animator = new Animator(BottomPanel.FramePulse);
            SetWinAmount(0);
            // ORs these feature flags into the existing ones, so features set elsewhere are kept.
            _betManager.SupportedFeatures |= Features.ExpansionWilds | Features.ReelMultiplier | Features.ExtendedReelSet;

            InitPromotion();
            // Shows or hides the max-bet label from the saved counter, then makes sure no tooltip
            // or touch hook is left over.
            ShowMaxBetUI();
            HideMaxBetTooltip();
        }

        /// <summary>
        /// Hides the info panel and locks it so later messages are dropped until
        /// LockInfoPanel(false), then bubbles a ShowMachineInfoEvent upward.
        /// </summary>
        private void OnInfoBtnClicked(IButtonControl control)
        {
            _infoPanel.Hide();
            BottomPanel.InfoBtn_Pressed();
            LockInfoPanel(true);
            DispatchBubblingEvent(new ShowMachineInfoEvent());
        }

        private void OnShowMaxBetValueChanged(int flag)
        {
            ShowMaxBetUI();
        }

        private void ShowMaxBetUI()
        {
            // E.g. a value of 3 shows the label, while -1 or 10 hide it.
            if (_gamerSettings.ShowMaxBetUI.Value < 0 || _gamerSettings.ShowMaxBetUI.Value >= MaxSpinsToShowMaxBetUI)
            {
                BottomPanel.LabelMaxBet_HideLabel();
            }
            else
            {
                BottomPanel.LabelMaxBet_ShowMaxBet();
            }
        }

        /// <summary>
        /// Any bet change or max-bet click sets -1, which takes the value out of the counting range
        /// and hides the label on the next check.
        /// </summary>
        private void ResetShowMaxBetUIValue()
        {
            _gamerSettings.ShowMaxBetUI.Value = -1;
        }

        /// <summary>
        /// Called on each spin start; e.g. 9 becomes 10 and the label hides, while -1 or 10 stay
        /// unchanged.
        /// </summary>
        private void IncreaseShowMaxBetUIValue()
        {
            if (_gamerSettings.ShowMaxBetUI.Value < 0 || _gamerSettings.ShowMaxBetUI.Value >= MaxSpinsToShowMaxBetUI)
            {
                return;
            }

            _gamerSettings.ShowMaxBetUI.Value += 1;
        }

        private void DisableRightSidePanel()
        {
            // HACK
            _appEventAggregator.DisableRightSidePanel.OnNext(Unit.Nothing);
        }

        /// <summary>
        /// Show is true during autospins or during free spins that still list entries; the tuple is
        /// (force, show).
        /// </summary>
        private void EnableRightSidePanel(bool force = false)
        {
            // HACK
            var show = GameEnvironment.SlotState.IsAutospins || (GameEnvironment.SlotState.IsFreespins && _currentResponse != null && _currentResponse.FreeSpins.Count > 0);
            _appEventAggregator.EnableRightSidePanel.OnNext(new Tuple<bool, bool>(force, show));
        }

        /// <summary>
        /// Plays the spin click sound; protected so derived panels can call it.
        /// </summary>
        protected void OnNextHandle()
        {
            _appEventAggregator.UISound.OnNext("spin_click");
        }

        private void InitPromotion()
        {
            // The max-bet button label changes only with the HigherBet promotion; otherwise it is
            // hidden, and OnPromotionsChanged reruns this check.
            if (_gameSession.Promotions.IsEnabled(GamePromotion.HigherBet))
            {
                BottomPanel.MaxBetBtn_Label_Higher();
            }
            else
            {
                BottomPanel.MaxBetBtn_Label_HideLabel();
            }
        }

        private void OnPromotionsChanged()
        {
            InitPromotion();
        }

        /// <summary>
        /// Paired with UnsubscribeFromSpinClicks; Touched sends every touch on the spin button to
        /// TestLongTap for long presses.
        /// </summary>
        protected void SubscribeToSpinClicks()
        {
            _spinButton.Clicked += SpinButtonClicked;
            _stopButton.Clicked += StopButtonClicked;
            _spinButton.Touched += TestLongTap;
        }

        protected void UnsubscribeFromSpinClicks()
        {
            _spinButton.Clicked -= SpinButtonClicked;
            _stopButton.Clicked -= StopButtonClicked;
            _spinButton.Touched -= TestLongTap;
        }

        /// <summary>
        /// Enables the group only after a spin has stopped and outside autospins or free spins with
        /// remaining entries.
        /// </summary>
        private void EnableBottomPanel()
        {
            if (!_spinStopped)
            {
                return;
            }

            // && binds tighter than ||, so this reads: autospins, or (a response exists and free
            // spins are active and FreeSpins is not empty).
            if (GameEnvironment.SlotState.IsAutospins || _currentResponse != null && GameEnvironment.SlotState.IsFreespins && _currentResponse.FreeSpins.Count > 0)
            {
                return;
            }

            _controls.Enable();
        }

        /// <summary>
        /// Virtual so derived panels can restore extra controls; restores what
        /// SaveBottomPanelStates stored in the group.
        /// </summary>
        protected virtual void RestoreBottomPanelStates()
        {
            _controls.RestoreEnableStates();
        }

        protected virtual void SaveBottomPanelStates()
        {
            _controls.SaveEnableStates();
        }

        /// <summary>
        /// Clears the group's Locked flag only; the enabled state of the controls is left as it is.
        /// </summary>
        private void ForceUnlock()
        {
            _controls.Locked = false;
        }

        private void DisableBottomPanel()
        {
            _controls.Disable();
        }

        private IDisposable _showInfoPanelWeakSubscribe;
        private IDisposable _hideInfoPanelPanelWeakSubscribe;
        private IDisposable _lockInfoPanelPanelWeakSubscribe;
        private IDisposable _setWinAmountPanelWeakSubscribe;
        private IDisposable _setResumedWinAmountWeakSubscribe;
        private IDisposable _setForcedWinAmountWeakSubscribe;

        private IDisposable _enableBottomPanelWeakSubscribe;
        private IDisposable _disableBottomPanelWeakSubscribe;
        private IDisposable _enableRightSidePanelWeakSubscribe;
        private IDisposable _disableRightSidePanelWeakSubscribe;
        private IDisposable _forceUnlockBottomPanelWeakSubscribe;
        private IDisposable _saveBottomPanelStatesWeakSubscribe;
        private IDisposable _restoreBottomPanelStatesWeakSubscribe;
        private IDisposable _tournamentWeakSubscribe;
        private IDisposable _resetInfoPanelPriorityWeakSubscribe;

        /// <summary>
        /// Drops messages while the panel is locked, and ignores null, empty or whitespace text.
        /// </summary>
        private void ShowInfoPanel(InfoPanelMessage infoPanelMessage)
        {
            if (_infoPanelLocked)
            {
                return;
            }

            if (!string.IsNullOrWhiteSpace(infoPanelMessage.Message))
            {
                _infoPanel.Show(infoPanelMessage);
            }
        }

        private void HideInfoPanel()
        {
            _infoPanel.Hide();
        }

        /// <summary>
        /// Unlocking resets tournament info and the panel priority, then shows again any text the
        /// panel still holds.
        /// </summary>
        private void LockInfoPanel(bool value)
        {
            _infoPanelLocked = value;

            if (!value)
            {
                _sessionEventAggregator.TournamentResetInfo.OnNext(Unit.Nothing);
                _infoPanel.ResetPriorityToDefault();
            }

            if (!_infoPanelLocked && _infoPanel.HasText)
            {
                _infoPanel.Show();
            }
        }

        /// <summary>
        /// Attaches every runtime handler; OnStop removes them, so the components are live only
        /// between the two calls.
        /// </summary>
        protected override void OnStart()
        {
            _infoButton.Clicked += OnInfoBtnClicked;

            _reelStateProvider.SpinStarted += ReelStateProviderOnSpinStarted;
            _reelStateProvider.SpinStopped += ReelStateProviderOnSpinStopped;
            _reelStateProvider.SpinResponse += ReelStateProviderOnSpinResponse;
            _reelStateProvider.ImmediatelyStop += ReelStateProviderOnImmediatelyStop;
            _reelStateProvider.InitGameResponse += ReelStateProviderOnInitGameResponse;

            SubscribeToSpinClicks();

            _betManager.BetChanged += BetChanged;

            _maxBetButton.Clicked += MaxBetButtonClicked;
            _increaseBetButton.Clicked += IncreaseBetButtonClicked;
            _decreaseBetButton.Clicked += DecreaseBetButtonClicked;

            // Stopping autospins re-enables the spin button, and starting them plays the click
            // sound.
            GameEnvironment.SlotState.StopAutospins += OnAutospinsStopped;
            GameEnvironment.SlotState.StartAutospins += OnAutospinsStart;

            StateMachine.Stop.ParamedEntered += StopOnParamedEntered;
            _gameSession.PromotionsChanged += OnPromotionsChanged;
        }

        private void OnAutospinsStopped()
        {
            _spinButton.Enable();
        }

        private void OnAutospinsStart()
        {
            _appEventAggregator.UISound.OnNext("spin_click");
        }

        /// <summary>
        /// A long press sends a CancelTouchEvent for the same touch, then outside free spins starts
        /// autospin until a bonus.
        /// </summary>
        private void TestLongTap(IButtonControl buttonControl, AbstractTouchEvent touchEvent)
        {
            var tap = touchEvent as LongTouchEvent;
            if (tap != null)
            {
                buttonControl.SendEvent(new CancelTouchEvent(tap.Touch));

                if (!GameEnvironment.SlotState.IsFreespins)
                {
                    _eventAggregator.BeginAutoSpin.OnNext(AutoSpinValue.UntilBonus);
                }
            }
        }

        /// <summary>
        /// Interrupts the win animation before detaching handlers so no interpolation keeps writing
        /// to the panel.
        /// </summary>
        protected override void OnStop()
        {
            _animator.InterruptAction();

            _infoButton.Clicked -= OnInfoBtnClicked;

            _reelStateProvider.SpinStarted -= ReelStateProviderOnSpinStarted;
            _reelStateProvider.SpinStopped -= ReelStateProviderOnSpinStopped;
            _reelStateProvider.SpinResponse -= ReelStateProviderOnSpinResponse;
            _reelStateProvider.ImmediatelyStop -= ReelStateProviderOnImmediatelyStop;

            UnsubscribeFromSpinClicks();

            _betManager.BetChanged -= BetChanged;

            _maxBetButton.Clicked -= MaxBetButtonClicked;
            _increaseBetButton.Clicked -= IncreaseBetButtonClicked;
            _decreaseBetButton.Clicked -= DecreaseBetButtonClicked;

            GameEnvironment.SlotState.StopAutospins -= OnAutospinsStopped;
            GameEnvironment.SlotState.StartAutospins -= OnAutospinsStart;

            StateMachine.Stop.ParamedEntered -= StopOnParamedEntered;
            _gameSession.PromotionsChanged -= OnPromotionsChanged;
            ControllerBase.Log.Info("ClassicBottomPanelComponent stopped");
        }

        #endregion

        #region EventHandling

        /// <summary>
        /// Sets the win amount for a WinAmountEvent; any key down clicks the current spin or stop
        /// button when the switch is enabled, and every event still goes to the base handler.
        /// </summary>
        protected override bool HandleEvent(IEvent e)
        {
            var requestWinAmountChanged = e as ReelBaseEvent;
            if (requestWinAmountChanged != null)
            {
                SetWinAmount(requestWinAmountChanged.WinAmount);
            }

            if (e is KeyDownEvent)
            {
                if (_controlSwitch.IsEnabled)
                {
                    (_controlSwitch.Current as ButtonControl)?.Click();
                }
            }
            return base.HandleEvent(e);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// E.g. one line gives "LINE" with no S, while 5 lines give "LINES"; the per-line bet comes
        /// from CurrentBet.
        /// </summary>
        protected virtual void UpdateInfoPanel()
        {
            var s = _betManager.CurrentLines > 1 ? "S" : "";
            _infoPanel.Show(string.Format(BetInfoFormat, _betManager.CurrentLines, _betManager.CurrentBet.Value.ToShortenedString(), s));
        }

        /// <summary>
        /// Requests the enable through the aggregator, the same path as external events, so
        /// EnableBottomPanel's checks still apply; stop is then disabled.
        /// </summary>
        private void ReelStateProviderOnImmediatelyStop()
        {
            _eventAggregator.EnableBottomPanel.OnNext(Unit.Nothing);
            _stopButton.Disable();
            _appEventAggregator.UISound.OnNext("spin_click");
        }

        /// <summary>
        /// Only the first response argument is kept; the second is ignored.
        /// </summary>
        private void ReelStateProviderOnInitGameResponse(SpinResponseEx spinResponseEx, SpinResponseEx responseEx)
        {
            _currentResponse = spinResponseEx;
        }

        /// <summary>
        /// When a response arrives the spin indicator ends and stop becomes usable; max bet opens
        /// only in plain spins, and MaxBetButtonClicked then treats it as stop while the spin runs.
        /// </summary>
        private void ReelStateProviderOnSpinResponse(
            SpinResponseEx response, SpinResponseEx responseEx)
        {
            _infoPanel.SetSpinning(false);
            _currentResponse = response;
            _stopButton.Enable();
            if (!GameEnvironment.SlotState.IsAutospins && !GameEnvironment.SlotState.IsFreespins)
            {
                _maxBetButton.Enable();
            }
        }

        /// <summary>
        /// Marks the spin stopped and re-enables spin unless autospins are running; the right side
        /// panel and room selector get a flag that is true while autospins or free spins are
        /// running.
        /// </summary>
        private void ReelStateProviderOnSpinStopped()
        {
            _spinStopped = true;
            var freeSpins = GameEnvironment.SlotState.IsFreespins && _currentResponse != null && _currentResponse.FreeSpins.Count > 0;
            if (!GameEnvironment.SlotState.IsAutospins)
            {
                _spinButton.Enable();
                
            }
            // E.g. during autospins showSideButtons is false, so the tuple's second item and the
            // room selector flag are true.
            var showSideButtons = !(GameEnvironment.SlotState.IsAutospins || freeSpins);
            // HACK
            _appEventAggregator.EnableRightSidePanel.OnNext(new Tuple<bool, bool>(false, !showSideButtons));
            ShowRoomSelector(!showSideButtons);
        }

        private void ShowRoomSelector(bool isAutoSpins)
        {
            _appEventAggregator.RoomPanelShow.OnNext(isAutoSpins);
        }

        private void HideRoomSelector()
        {
            _appEventAggregator.RoomPanelHide.OnNext(Unit.Nothing);
        }

        /// <summary>
        /// Counts the spin for the max-bet label, clears the win when no free-spin run is in
        /// progress, then closes all controls and side panels.
        /// </summary>
        private void ReelStateProviderOnSpinStarted()
        {
            _spinStopped = false;
            IncreaseShowMaxBetUIValue();
            // E.g. no response, or FreeSpins.Count 0 with TotalFreeSpins 0, clears the win; Count
            // 3 with TotalFreeSpins 10 keeps the win built up so far.
            if (_currentResponse == null || _currentResponse.FreeSpins.Count == 0 && _currentResponse.TotalFreeSpins == 0 || _currentResponse.FreeSpins.Count == _currentResponse.TotalFreeSpins)
            {
                ClearWinAmount();
            }

            _spinButton.Disable();
            _controls.Disable();
            _appEventAggregator.DisableRightSidePanel.OnNext(Unit.Nothing);
            HideMaxBetTooltip();
            HideRoomSelector();
        }

        /// <summary>
        /// Each call cancels the previous pending wait; a cancelled wait is caught and still falls
        /// through to the check below.
        /// </summary>
        protected virtual async void ClearWinAmount()
        {
            CancelWinAnimcancellation();
            _winAnimCancellation = new CancellationTokenSource();
            _animator.InterruptAction();

            try
            {
                // 300 ms delay, which gives a new win animation a chance to start before the
                // display is zeroed.
                await Task.Delay(300, _winAnimCancellation.Token);
            }
            catch (OperationCanceledException)
            { }

            // If an animation started during the delay, for example from the Stop state, the win
            // display is left alone.
            AbstractAction action = _animator.CurrentAction();
            if (action != null && !action.IsDone)
            {
                return;
            }

            SetWinAmount(0);
        }

        /// <summary>
        /// Cancels only when not already cancelled; the source is not disposed here.
        /// </summary>
        private void CancelWinAnimcancellation()
        {
            if (_winAnimCancellation != null && !_winAnimCancellation.IsCancellationRequested)
            {
                _winAnimCancellation.Cancel();
            }
        }

        /// <summary>
        /// During a plain running spin the button acts as stop; otherwise it either spins at max
        /// bet or sets max bet and may show the tooltip.
        /// </summary>
        private void MaxBetButtonClicked(IButtonControl sender)
        {
            if (!_spinStopped && !GameEnvironment.SlotState.IsAutospins && !GameEnvironment.SlotState.IsFreespins)
            {
                StopButtonClicked(null);
                return;
            }

            ResetShowMaxBetUIValue();

            // E.g. bet already at max and this instance has shown a tooltip, or the session count
            // has reached 3, then it spins; a first click at max bet only shows the tooltip again.
            if (_betManager.CurrentBet.Id == _betManager.MaxBet.Id && (_maxBetTooltipCounter > 0 || _gamerSettings.HasSeenMaxBetCounterThisSession >= MaxBetTooltipsPerSession))
            {
                HideMaxBetTooltip();
                _eventAggregator.Spin.OnNext(Unit.Nothing);
                _appEventAggregator.UISound.OnNext("spin_click");
            }
            else
            {
                _betManager.SetMaxBet();
                ShowMaxBetTooltip();
                _appEventAggregator.UISound.OnNext("max_bet");
            }
        }

        public void HideMaxBetTooltip()
        {
            BottomPanel.InfoPanel_Hide();
            DisposeTouchHook();
        }

        /// <summary>
        /// Raises both counters, writes the max total bet into the data model, shows the tooltip
        /// and installs a touch hook on the MaxBet view whose cancel hides it.
        /// </summary>
        private void ShowMaxBetTooltip()
        {
            if (CanSeeMaxBetTooltip)
            {
                _maxBetTooltipCounter++;
                _gamerSettings.HasSeenMaxBetCounterThisSession++;
                BottomPanel.DataModel.MaxBet = _betManager.TotalBet.ToShortenedString();
                BottomPanel.InfoPanel_MaxBet();
                _touchHook = new TouchHook("MaxBetTooltip", _navigator, _navigationStack, _game.Platform.GameThreadEnvironment, BottomPanel.MaxBet);
                _touchHook.Canceled += HideMaxBetTooltip;
                _touchHook.Add(true);
            }
        }

        private void DisposeTouchHook()
        {
            if (_touchHook != null)
            {
                _touchHook.Dispose();
                _touchHook = null;
            }
        }

        /// <summary>
        /// True only when this instance has shown no tooltip and the session count is below
        /// MaxBetTooltipsPerSession.
        /// </summary>
        private bool CanSeeMaxBetTooltip
        {
            get { return _maxBetTooltipCounter < 1 && _gamerSettings.HasSeenMaxBetCounterThisSession < MaxBetTooltipsPerSession; }
        }

        private void DecreaseBetButtonClicked(IButtonControl sender)
        {
            _betManager.DecreaseBet();
            ResetShowMaxBetUIValue();
            PlayBetSound(_betManager.CurrentBetIndex, -1);
        }

        /// <summary>
        /// Increase uses the index capped at 7, e.g. index 9 plays increase_7; decrease counts down
        /// from 7, e.g. index 2 plays decrease_5 and any index above 7 plays decrease_0.
        /// </summary>
        private void PlayBetSound(int currentBetIndex, int direction)
        {
            var maxBetIndex = 7;
            int soundIndex = currentBetIndex;
            bool isIncrease = direction > 0;
            if (direction > 0 && currentBetIndex > maxBetIndex)
            {
                soundIndex = maxBetIndex;
            }

            if (!isIncrease)
            {
                if (currentBetIndex > maxBetIndex)
                {
                    soundIndex = 0;
                }
                else
                {
                    soundIndex = maxBetIndex - currentBetIndex;
                }
            }

            string soundName = string.Format((isIncrease ? "increase" : "decrease") + "_{0}", soundIndex);
            _appEventAggregator.UISound.OnNext(soundName);
        }

        private void IncreaseBetButtonClicked(IButtonControl sender)
        {
            _betManager.IncreaseBet();
            ResetShowMaxBetUIValue();
            PlayBetSound(_betManager.CurrentBetIndex, 1);
        }

        /// <summary>
        /// Writes the new total, stores it truncated to int in LastBet (e.g. 2.5 becomes 2), resets
        /// priority and tournament info, and rewrites the bet text.
        /// </summary>
        private void BetChanged(Bet bet)
        {
            TotalBet = _betManager.TotalBet;
            _appSettings.LastBet.Value = (int)_betManager.TotalBet;
            _infoPanel.ResetPriorityToDefault();
            _sessionEventAggregator.TournamentResetInfo.OnNext(Unit.Nothing);
            UpdateInfoPanel();
        }

        /// <summary>
        /// Marks the info panel spinning, requests a spin, plays the click and ends any autospin.
        /// </summary>
        private void SpinButtonClicked(IButtonControl sender)
        {
            _infoPanel.SetSpinning(true);
            _eventAggregator.Spin.OnNext(Unit.Nothing);
            _appEventAggregator.UISound.OnNext("spin_click");
            _eventAggregator.EndAutoSpin.OnNext(Unit.Nothing);
        }

        /// <summary>
        /// Also ends autospin, so pressing stop during autospins stops the series as well.
        /// </summary>
        private void StopButtonClicked(IButtonControl sender)
        {
            _eventAggregator.Stop.OnNext(Unit.Nothing);
            _eventAggregator.EndAutoSpin.OnNext(Unit.Nothing);
        }

        /// <summary>
        /// Virtual; with no free spins, or Count equal to TotalFreeSpins, the spin's WinAmount is
        /// shown from zero; otherwise FreeSpinsAmount animates on from the shown value.
        /// </summary>
        protected virtual void StopOnParamedEntered(SpinResponseEx current, SpinResponseEx previous)
        {
            if ((current.FreeSpins.Count == 0 && current.TotalFreeSpins == 0) || current.FreeSpins.Count == current.TotalFreeSpins)
            {
                SetWinAmount(current.WinAmount);
            }
            else
            {
                SetWinAmount(current.FreeSpinsAmount, true, false);
            }
        }
        #endregion

        /// <summary>
        /// Disposes every weak subscription and detaches the settings handler, then the touch hook,
        /// reel provider and controls, before the base cleanup runs.
        /// </summary>
        protected override void OnDispose()
        {
            _enableBottomPanelWeakSubscribe.Dispose();
            _disableBottomPanelWeakSubscribe.Dispose();
            _enableRightSidePanelWeakSubscribe.Dispose();
            _disableRightSidePanelWeakSubscribe.Dispose();
            _forceUnlockBottomPanelWeakSubscribe.Dispose();
            _saveBottomPanelStatesWeakSubscribe.Dispose();
            _restoreBottomPanelStatesWeakSubscribe.Dispose();
            _showInfoPanelWeakSubscribe.Dispose();
            _resetInfoPanelPriorityWeakSubscribe.Dispose();
            _hideInfoPanelPanelWeakSubscribe.Dispose();
            _lockInfoPanelPanelWeakSubscribe.Dispose();
            _setWinAmountPanelWeakSubscribe.Dispose();
            _setResumedWinAmountWeakSubscribe.Dispose();
            _setForcedWinAmountWeakSubscribe.Dispose();
            _tournamentWeakSubscribe.Dispose();
            _gamerSettings.ShowMaxBetUI.ValueChanged -= OnShowMaxBetValueChanged;

            DisposeTouchHook();
            _reelStateProvider.Dispose();
            _controls.Dispose();

            ControllerBase.Log.Info("ClassicBottomPanelComponent disposed");

            base.OnDispose();
        }
    }
}
