/*
 * Two machine-screen components for one slot game. The jackpot component keeps the latest spin
 * response and, on each bet change, locks or unlocks every progressive jackpot panel. A panel
 * unlocks when the current per-line bet reaches that jackpot's maxTotalBet divided by the line
 * count; locked panels get tooltips. During free spins it stops listening to bet changes and skips
 * base post-request handling until free spins end. It also builds the bet-level welcome popup and
 * the win popup. The level-up component refetches this game's jackpots when a level-up is reached
 * and publishes them before running the base level-up handling.
 */
namespace SOLMETOR.Areas.MachineScreen.Slots.Game1028
{
    using SOLMETOR.Areas.MachineScreen.SelfProgressiveJackpot;
    using Evtero;
    using Evtero.Content;
    using Evtero.Events;
    using Evtero.Ext;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;
    using Evtero.Utils;
    using ReelsEngine.BaseGame.StateMachine;
    using ReelsEngine.BaseGame.StateMachine.States;
    using SF.Common;
    using VDS.Areas.MachineScreen.Components.Jackpots;
    using SF.Common.Screen;
    using SF.Common.UI;
    using SF.Common.UI.ViewContext;
    using SF.Common.Utils;
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Text.RegularExpressions;
    using System.Collections.Generic;
    using BRITEVEX.Machines;
    using BRITEVEX.Machines.Networking.Model;
    using Bet = BRITEVEX.Machines.Bet;
    using BRITEVEX.Shared.API.Model.Lobby;
    using BRITEVEX.Shared.Common;
    using BRITEVEX.Shared.Common.Model;
    using BRITEVEX.Shared.Login;
    using BRITEVEX.Shared.Settings;

    /// <summary>
    /// Scene objects are looked up by id on every call rather than cached, except the locked-value
    /// text fields and their original X scales.
    /// </summary>
    public class RapidFireJackpotJackpotComponent : ChooseJackpotComponent
    {
        private readonly BetManager _betManager;
        private readonly MachinesEventAggregator _machinesEventAggregator;
        private readonly Navigator _navigator;
        private readonly NavigationStack _navigationStack;
        private readonly Game _game;
        private readonly AppEventAggregator _appEventAggregator;
        private readonly ShareSettings _shareSettings;
        /// <summary>
        /// Source of the ProgressiveJackpots array that EnableJackpot, DisableJackpot, ShowTooltip
        /// and OnBetChanged index by position, so a response must be stored before any of them
        /// runs.
        /// </summary>
        private SpinResponseEx _lastResponse;
        /// <summary>
        /// Locked-state value text for each jackpot, keyed by jackpot id; rebuilt on every
        /// JackpotInitialize.
        /// </summary>
        private Dictionary<int, BitmapTextSceneObject> _jackpotDisabledFields;
        /// <summary>
        /// Original X scale of each locked text, keyed by jackpot id. It is only added while fewer
        /// entries exist than jackpots, so the first initialization's scale stays the reference
        /// width.
        /// </summary>
        private Dictionary<int, float> _jackpotDisabledFieldsScales;
        /// <summary>
        /// Per jackpot index, true when the jackpot is locked at the current bet; OnBetChanged
        /// compares its value before and after a bet change.
        /// </summary>
        private bool[] _jackpotTooltips;
        /// <summary>
        /// Set between free-spin start and the end-of-free-spins exit; it suppresses base
        /// post-request handling and tooltip clicks.
        /// </summary>
        private bool _isFreeSpinStarted;

        private const string JackpotPrizesFieldsName = "JackpotPrizes";
        /// <summary>
        /// These formats are filled with a jackpot's iconCount, so iconCount 5 gives
        /// "JackpotPrize5", "ToolTipDis5" and the state events "enable_5" and "disable_5".
        /// </summary>
        private const string JackpotPrizeFieldName = "JackpotPrize{0}";
        private const string JackpotPrizeDisabledFieldName = "JackpotPrizeDis{0}";
        private const string TooltipDisabledFieldPrefix = "ToolTipDis";
        private const string TooltipDisabledFieldName = "ToolTipDis{0}";
        private const string JackpotEnable = "enable_{0}";
        private const string JackpotDisable = "disable_{0}";

        public RapidFireJackpotJackpotComponent(GameSession gameSession, BetManager betManager, MachinesEventAggregator machinesEventAggregator, IGameContentProvider gameContentProvider, ScreenSettings screenSettings, Navigator navigator, NavigationStack navigationStack, Game game, AppEventAggregator appEventAggregator, ShareSettings shareSettings)
            : base(gameSession, betManager, gameContentProvider, screenSettings, navigator, navigationStack, game, appEventAggregator, shareSettings, machinesEventAggregator)
        {
            _betManager = betManager;
            _machinesEventAggregator = machinesEventAggregator;
            _navigator = navigator;
            _navigationStack = navigationStack;
            _game = game;
            _appEventAggregator = appEventAggregator;
            _shareSettings = shareSettings;
        }


        protected override string JackpotWinPopupHideAnimation { get { return "rapid_fire_hide"; } }

        /// <summary>
        /// Loads the popup scene for the current screen aspect from the common popups content,
        /// initializes it so FindById works, then posts "rapid_fire" to its Mode object to pick
        /// this layout.
        /// </summary>
        protected override SceneObject CreateJackpotWinPopupSceneObject()
        {
            var popupContext = ((IContentManager)ResourceHierarchyHolder.Map["common/popups"]).Load<SceneObject>(
                "scenePopup{0}.object".With(ScreenController.ScreenRatio.AsAspectString()));

            popupContext.Initialize();

            var mode = popupContext.FindById<SceneObject>("Mode");
            mode.PostStateMachineEvent("rapid_fire");

            return popupContext;
        }

        protected override string JackpotWelcomePopupHideAnimation { get { return "bet_level_hide"; } }

        /// <summary>
        /// Same popup scene as the win popup, switched to the bet-level layout by the "bet_level"
        /// event.
        /// </summary>
        protected override SceneObject CreateJackpotWelcomePopupSceneObject()
        {
            var popupContext = ((IContentManager)ResourceHierarchyHolder.Map["common/popups"]).Load<SceneObject>(
                "scenePopup{0}.object".With(ScreenController.ScreenRatio.AsAspectString()));

            popupContext.Initialize();

            var mode = popupContext.FindById<SceneObject>("Mode");
            mode.PostStateMachineEvent("bet_level");

            return popupContext;
        }

        /// <summary>
        /// Unsubscribing from BetChanged keeps panels from locking or unlocking while free spins
        /// play.
        /// </summary>
        private void OnFreeSpinStart(SpinResponseEx current, SpinResponseEx prev)
        {
            _isFreeSpinStarted = true;
            _betManager.BetChanged -= OnBetChanged;
            JackpotValuesUpdateOnFreeSpin(current.ProgressiveJackpots);
        }

        /// <summary>
        /// Resubscribes to bet changes and refreshes the jackpot values from the final free-spin
        /// response.
        /// </summary>
        private void OnFreeSpinStop(SpinResponseEx current, SpinResponseEx prev)
        {
            _isFreeSpinStarted = false;
            _betManager.BetChanged += OnBetChanged;
            JackpotValuesUpdate(current.ProgressiveJackpots, true);
        }

        private void OnFreeSpinRecovery(SpinResponseEx current, SpinResponseEx prev)
        {
            // we need update response because of jackpot values recovery
            _lastResponse = current;
            // recover bet for combine with jackpots values
            _betManager.SetBet(current.Bet.BetId, false);
        }

        /// <summary>
        /// The base handles the new values first; the response is then kept for later panel
        /// lookups.
        /// </summary>
        protected override void OnNewJackPotValues(SpinResponseEx resp)
        {
            base.OnNewJackPotValues(resp);
            _lastResponse = resp;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Both maps must exist before the state-machine handlers can fire, because
            // JackpotInitialize fills them.
            _jackpotDisabledFields = new Dictionary<int, BitmapTextSceneObject>();
            _jackpotDisabledFieldsScales = new Dictionary<int, float>();
            var gameStateMachine = GameEnvironment.GameStateMachine;
            gameStateMachine.FreeSpinRecovery.ParamedEntering += OnFreeSpinRecovery;
            gameStateMachine.FreeSpin.ParamedEntering += OnFreeSpinStart;
            gameStateMachine.EndOfFreeSpins.ParamedExited += OnFreeSpinStop;
        }

        /// <summary>
        /// Removes the same three handlers that OnInitialize added before base cleanup.
        /// </summary>
        protected override void OnDispose()
        {
            var gameStateMachine = GameEnvironment.GameStateMachine;
            gameStateMachine.FreeSpinRecovery.ParamedEntering -= OnFreeSpinRecovery;
            gameStateMachine.FreeSpin.ParamedEntering -= OnFreeSpinStart;
            gameStateMachine.EndOfFreeSpins.ParamedExited -= OnFreeSpinStop;

            base.OnDispose();
        }

        #region WIN POPUP

        /// <summary>
        /// Wires a click action to a bet-level button and shows the total bet it will set in the
        /// button's "BetText" child.
        /// </summary>
        private void InitJackpotBtnAction(SceneObject popup, string btnId, double minBet, Action action)
        {
            var btn = popup.FindById<Button>(btnId);
            btn.Clicked += action;
            var betText = (BitmapTextSceneObject)btn.FindById<BitmapTextSceneObject>("BetText");
            betText.Text = minBet.ToCommaSeparatedString();
        }

        /// <summary>
        /// Offers one button per bet tier. A tier is a run of adjacent jackpots sharing
        /// maxTotalBet, so [0, 0, 500, 500, 2000] counts 3. With one tier the popup is disposed
        /// unshown; with two, the two-button layout and its own hide animation are used. With three
        /// or more, the three-button layout is used.
        /// </summary>
        protected override async Task ShowJackpotWelcomePopup()
        {
            var popupContext = CreateJackpotWelcomePopupSceneObject();

            var popup = new PopupContractPreventClose<Unit>(popupContext, true);
            var goldBtnsNames = new[] { "BronzeBtn", "SilverBtn", "GoldBtn" };
            var availableBets = _betManager.GetAvailableBets().ToList();
            var jackpotValues = _lastResponse.ProgressiveJackpots;

            int neededBtns = 1;
            for (int i = 1; i < jackpotValues.Length; i++)
            {
                if (jackpotValues[i - 1].maxTotalBet != jackpotValues[i].maxTotalBet)
                    ++neededBtns;
            }

            bool usualHideAnimation = true;

            if (neededBtns == 1)
            {
                popup.Dispose();
                return;
            }

            if (neededBtns == 2)
            {
                popupContext.FindById<SceneObject>("Mode").PostStateMachineEvent("bet_level2");
                goldBtnsNames = new[] { "SilverBtn2", "GoldBtn2" };
                usualHideAnimation = false;
            }

            // Buttons map to the last jackpots: with 5 jackpots and 3 buttons, i = 2, 1, 0 take
            // indices 4, 3, 2. Each threshold is converted to a per-line bet.
            for (int i = goldBtnsNames.Length - 1; i >= 0; i--)
            {
                var maxTotalBet = jackpotValues[jackpotValues.Length - goldBtnsNames.Length + i].maxTotalBet /
                                  _betManager.MaxLines;

                try
                {
                    // Trace with per-line bets [1, 2, 5, 10, 20], 10 lines and thresholds 50, 100,
                    // 200. The top button takes the smallest bet at or above 20, which is 20 and
                    // shows 200. The others take the largest remaining bet at or above their
                    // threshold, giving 10 and then 5.
                    var possiblyAvailable = availableBets.FindAll(bet => bet.Value >= maxTotalBet);

                    var minmaxBet = i == goldBtnsNames.Length - 1
                        ? possiblyAvailable.First() // min bet
                        : possiblyAvailable.Last(); // max bet

                    // Clicking forces the chosen bet and closes the popup with an empty result.
                    InitJackpotBtnAction(popupContext, goldBtnsNames[i], minmaxBet.Value * _betManager.MaxLines, () =>
                    {
                        _betManager.SetBet(minmaxBet.Id, force: true);

                        popup.DoClose(Unit.Nothing);
                    });

                    // Drops the qualifying bets from the end of the list. This relies on available
                    // bets being in ascending order, so the next, lower button only sees bets
                    // below this tier.
                    var countToRemove = availableBets.Count - possiblyAvailable.Count;
                    availableBets.RemoveRange(countToRemove, possiblyAvailable.Count);

                }
                catch (Exception)
                {
                }
            }

            var showBehavior = CreateWelcomePopupBehavior(popupContext, popup, usualHideAnimation);
            // Waits until the popup is closed by a button or the stop token, then disposes it.
            await ShowPopupOnGameViewContext(popup, StopToken, showBehavior);

            popup.Dispose();
        }

        /// <summary>
        /// The fade-out waits on the popup's Mode object for the usual hide animation, or for
        /// "bet_level2_hide" in the two-button layout.
        /// </summary>
        protected virtual IShowingBehavior CreateWelcomePopupBehavior(SceneObject popupContext, SceneObject popup, bool isUsualHideAnimation)
        {
            return new GenericShowingBehaviorWithFadeOutTask
            {
                FadeOutTask = () =>
                {
                    var behaviorAnimation = isUsualHideAnimation ? JackpotWelcomePopupHideAnimation : "bet_level2_hide";

                    var mode = popup.FindById<SceneObject>("Mode");
                    return mode.WaitForAnimationComplete(behaviorAnimation, StopToken);
                }
            };
        }

        /// <summary>
        /// Maps each jackpot id to its locked text field and makes every tooltip button visible.
        /// Add throws if two jackpots share an id. The maps are filled before the base call so
        /// later UpdateJackpotValue calls find their entries.
        /// </summary>
        protected override void JackpotInitialize(SpinResponseEx curResponse)
        {
            _jackpotDisabledFields.Clear();
            _lastResponse = curResponse;

            var jackpotPrizesFields = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);

            var jackpotPrizes = _lastResponse.ProgressiveJackpots;
            _jackpotTooltips = new bool[jackpotPrizes.Length];
            foreach (var jackpotPrize in jackpotPrizes)
            {
                var fieldName = JackpotPrizeDisabledFieldName.With(jackpotPrize.iconCount);

                var bitmapText = jackpotPrizesFields.FindById<BitmapTextSceneObject>(fieldName);
                _jackpotDisabledFields.Add(jackpotPrize.id, bitmapText);
                if (_jackpotDisabledFieldsScales.Count < jackpotPrizes.Length)
                {
                    _jackpotDisabledFieldsScales.Add(jackpotPrize.id, bitmapText.TransformModel.Scale.X);
                }

                var tooltip = jackpotPrizesFields.FindById<Button>(TooltipDisabledFieldName.With(jackpotPrize.iconCount));
                tooltip.Hidden = false;
            }

            base.JackpotInitialize(curResponse);
        }

        protected override void OnMakeRequestExited(SpinResponseEx curResponse, SpinResponseEx prevResponse)
        {
            // The response is always stored, even during free spins when base handling is skipped.
            _lastResponse = curResponse;
            if (!_isFreeSpinStarted)
                base.OnMakeRequestExited(curResponse, prevResponse);
        }

        /// <summary>
        /// Index is a position in ProgressiveJackpots. Detaching the click handler stops an
        /// unlocked jackpot's tooltip from reappearing on touch.
        /// </summary>
        private void EnableJackpot(int jackpotIndex)
        {
            var jackpotPrizes = _lastResponse.ProgressiveJackpots;

            var jackpotPrizesFields = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);
            jackpotPrizesFields.PostStateMachineEvent(JackpotEnable.With(jackpotPrizes[jackpotIndex].iconCount));
            var tooltip = jackpotPrizesFields.FindById<SceneObject>(TooltipDisabledFieldName.With(jackpotPrizes[jackpotIndex].iconCount));
            tooltip.TouchEvent -= OnTooltipClicked;
        }

        private void DisableJackpot(int jackpotIndex)
        {
            var jackpotPrizes = _lastResponse.ProgressiveJackpots;

            var jackpotPrizesFields = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);
            jackpotPrizesFields.PostStateMachineEvent(JackpotDisable.With(jackpotPrizes[jackpotIndex].iconCount));
        }

        /// <summary>
        /// Showing a tooltip also attaches the click handler; hiding leaves it attached, and
        /// EnableJackpot removes it.
        /// </summary>
        private void ShowTooltip(int jackpotIndex, bool showTooltip)
        {
            var jackpotPrizes = _lastResponse.ProgressiveJackpots;

            var jackpotPrizesFields = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);
            var tooltip = jackpotPrizesFields.FindById<SceneObject>(TooltipDisabledFieldName.With(jackpotPrizes[jackpotIndex].iconCount));

            if (showTooltip)
            {
                tooltip.PostStateMachineEventAsync("show_tooltip");
                tooltip.TouchEvent += OnTooltipClicked;
            }
            else
                tooltip.PostStateMachineEventAsync("hide_tooltip");
        }

        /// <summary>
        /// Touches during free spins are ignored; otherwise a touch shows the tooltip again.
        /// </summary>
        private void OnTooltipClicked(SceneObject tooltip, AbstractTouchEvent abstractTouchEvent)
        {
            if (_isFreeSpinStarted)
            {
                return;
            }

            tooltip.PostStateMachineEventAsync("show_tooltip");
        }

        /// <summary>
        /// Example: maxTotalBet 500 with 25 lines needs a per-line bet of 20; a bet of 20 unlocks
        /// the jackpot and 10 locks it. The tooltip's min-bet text shows maxTotalBet shortened to 3
        /// digits.
        /// </summary>
        protected override void OnBetChanged(Bet newBet)
        {
            base.OnBetChanged(newBet);

            var jackpotPrizes = _lastResponse.ProgressiveJackpots;
            var jackpotPrizesFields = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);

            // Copying the flags before and after the loop lets the next loop see which jackpots
            // changed state.
            bool[] oldTooltips = _jackpotTooltips.ToArray();
            for (int i = 0; i < jackpotPrizes.Length; i++)
            {
                var jackpotPrize = jackpotPrizes[i];
                var minBetText = (BitmapTextSceneObject)jackpotPrizesFields.FindById<SceneObject>(TooltipDisabledFieldName.With(jackpotPrize.iconCount)).FindById<BitmapTextSceneObject>("MinBetText");
                minBetText.Text = jackpotPrize.maxTotalBet.ToShortenedString(digits:3);

                bool newBetIsEnough = jackpotPrize.maxTotalBet / _betManager.MaxLines <= _betManager.CurrentBet.Value;
                if (newBetIsEnough)
                {
                    EnableJackpot(i);
                    _jackpotTooltips[i] = false;
                }
                else
                {
                    DisableJackpot(i);
                    _jackpotTooltips[i] = true;
                }
            }
            bool[] newTooltips = _jackpotTooltips.ToArray();

            // A newly locked jackpot shows its tooltip; a newly unlocked one sets needTooltip,
            // after which every later index takes the show branch. Unlocked-both-times hides, and
            // locked-both-times is left alone. Example: old [F, T, T], new [F, F, T] hides 0 and 1
            // and shows 2.
            bool needTooltip = false;
            for (int i = 0; i < _jackpotTooltips.Length; i++)
            {
                if (needTooltip || (!oldTooltips[i] && newTooltips[i]))
                {
                    ShowTooltip(i, true); // wasn't turned on. needToBeOn. turn on.
                }
                else if (!oldTooltips[i] || !newTooltips[i])
                {
                    if (oldTooltips[i] && !newTooltips[i])
                        needTooltip = true;
                    ShowTooltip(i, false); // was turned on. no longer need. turn off.
                }
            }
        }

        /// <summary>
        /// Shrinks or grows the text's X scale against a reference width. Example: Size.Width 200,
        /// maxWidth 400 and default scale 1 give 0.95 * 200 / 400 = 0.475, with Y unchanged. It
        /// returns false and leaves the scale alone when either width is zero or less.
        /// </summary>
        private static bool RecalculateTextSoScale(BitmapTextSceneObject textSo, float defaultScale, float maxWidth, out Vector2D newScale)
        {
            newScale = Vector2D.One;
            if (textSo.TextLineRenderer.TextBounds.Width > 0 && maxWidth > 0)
            {
                var normWidthCoeff = 0.95f; // helps to avoid possible case when for example jackpotValue is 700 and text scale is (35, 0, 74)
                var proportionalCoeff = normWidthCoeff * textSo.Size.Width / maxWidth;

                newScale = new Vector2D(proportionalCoeff * defaultScale, textSo.TransformModel.Scale.Y);
                return true;
            }

            return false;
        }

        public override void UpdateJackpotValue(JackpotPrizeObject jackpot, string jackpotValue)
        {
            // Every digit becomes 9, so "1,234" is measured as "9,999", a value of the same shape
            // and length.
            string correctedJackpotValue = Regex.Replace(jackpotValue, @"\d", @"9");

            base.UpdateJackpotValue(jackpot, jackpotValue);

            var jackpotField = _jackpotDisabledFields[jackpot.JackpotInfo.id];

            jackpotField.Text = correctedJackpotValue;
            var currentScale = jackpotField.TransformModel.Scale;

            // The reference width is measured at the original X scale and the current scale is
            // restored afterwards. The real value is then set and both the locked field and the
            // base's unlocked field get the same new scale. Lookups throw for ids not mapped in
            // JackpotInitialize.
            jackpotField.TransformModel.Scale = new Vector2D(_jackpotDisabledFieldsScales[jackpot.JackpotInfo.id],
                                                             currentScale.Y);
            var maxJackpotValueWidth = jackpotField.TextLineRenderer.TextBounds.Width;
            jackpotField.TransformModel.Scale = currentScale;

            jackpotField.Text = jackpotValue;
            Vector2D newScale;

            if (RecalculateTextSoScale(jackpotField, _jackpotDisabledFieldsScales[jackpot.JackpotInfo.id],
                                       maxJackpotValueWidth, out newScale))
            {
                jackpotField.TransformModel.Scale = newScale;

                JackpotFields[jackpot.JackpotInfo.id].TransformModel.Scale = newScale;
            }
        }

        /// <summary>
        /// The hide animation is awaited with CancellationToken.None, so the stop token cannot cut
        /// it short.
        /// </summary>
        protected virtual IShowingBehavior CreateJackpotWinPopupBehavior(SceneObject popupContext, SceneObject popup)
        {
            return new GenericShowingBehaviorWithFadeOutTask
            {
                FadeOutTask = async () =>
                {
                    await popupContext.WaitForAnimationComplete(JackpotWinPopupHideAnimation, CancellationToken.None);
                }
            };
        }

        /// <summary>
        /// Without sharing, a touch hook or a 4000 ms timeout cancels the popup through the linked
        /// token, which also follows StopToken. The win value counts up from 0 to the prize over
        /// 2500 on the popup's frame pulse.
        /// </summary>
        protected override async Task ShowJackpotWinPopup(int jackpotNumber, double jackpotPrize)
        {
            var popupContext = CreateJackpotWinPopupSceneObject();
            var popup = CreateJackpotPopup(popupContext, jackpotNumber);

            var tokenSource = new CancellationTokenSource();
            var linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(StopToken, tokenSource.Token);

            var touchHook = new TouchHook("Info", _navigator, _navigationStack, _game.Platform.GameThreadEnvironment);

            if (!popup.WithSharing)
            {
                touchHook.Canceled += () => tokenSource.Cancel();
                touchHook.Add(true);
                tokenSource.CancelAfter(4000);
            }

            popup.IsSharingSelected = await _shareSettings.ShouldBeShareCheckboxSelected();

            var animator = new Animator(popupContext.FramePulse);

            animator.LinearInterpolation(2500, 0, jackpotPrize, v => { popup.WinValue = v; }, MathHelper.LinearInterpolation);

            var showBehavior = CreateJackpotWinPopupBehavior(popupContext, popup);

            var result = await ViewContext.Show(popup, linkedCancellationTokenSource.Token, showBehavior);
            // With sharing, the checkbox choice is saved, and the sharing event fires only when
            // the popup completed with CloseAndShare.
            if (popup.WithSharing)
            {
                _shareSettings.SetSharingEnabled(popup.IsSharingSelected);

                if (result.IsCompleted && result.Result == LocalJackpotPopupResult.CloseAndShare)
                    JackpotSharingEvent(jackpotPrize);
            }

            // Disposal follows the show, so the count-up and touch hook live exactly as long as
            // the popup.
            animator.Dispose();
            touchHook.Dispose();
            popup.Dispose();
        }

        #endregion
    }

    /// <summary>
    /// Refreshes progressive jackpot values when a level-up is reached, before the base level-up
    /// handling runs.
    /// </summary>
    public class RapidFireJackpotLevelUpPopupComponent : SOLMETOR.Areas.Machine.Components.LevelUpPopupComponent
    {
        private readonly MachinesEventAggregator _machinesEventAggregator;
        private readonly GameSession _gameSession;
        private readonly BRITEVEX.Shared.API.LobbyApi _lobbyApi;

        public RapidFireJackpotLevelUpPopupComponent(
            BRITEVEX.Shared.SessionEventAggregator eventAggregator, MachinesEventAggregator machinesEventAggregator,
            BRITEVEX.Shared.Analytics.RenvatraAnalytics renvatraAnalytics, BRITEVEX.Shared.ControllerFactory controllerContext,
            BRITEVEX.Shared.Common.Views.Overlays.IOverlayFactory loadingOverlayFactory, GameSession gameSession,
            BRITEVEX.Shared.Loyalty.LoyaltyService loyaltyService, BRITEVEX.Shared.API.LobbyApi lobbyApi,
            BRITEVEX.Shared.Common.ExecutionStrategies executionStrategies, BRITEVEX.Shared.TotalRewardsSocial.Service.TrsService trsService,
            BRITEVEX.Shared.RegistrationReminders.RegistrationReminderService registrationReminderService, BRITEVEX.Shared.UIFactory uiFactory,
            RemoteResources.IRemoteResourceManager<int, BRITEVEX.Shared.Machines.Logic.RemoteResource> remoteResourceManager,
            BRITEVEX.Shared.CommandFactory commandFactory, VDS.Areas.MachineScreen.MachineTable machineTable,
            BRITEVEX.Shared.PersonalOffers.Service.PersonalOffersService personalOffersService, SOLMETOR.LobbyScreen.TooltipNotificationController tooltipNotificationController,
            SOLMETOR.Areas.TopPanel.FeatureWidget.FeatureWidget featureWidget, BRITEVEX.Shared.Analytics.FbEvent.IFbEventLogger fbEventLogger,
            BRITEVEX.Shared.Payments.Service.PaymentSystem paymentSystem, BRITEVEX.Shared.Settings.GamerSettings gamerSettings,
            BRITEVEX.Shared.API.Bonus.BonusApi bonusApi)
            : base(
                eventAggregator, machinesEventAggregator, renvatraAnalytics, controllerContext, loadingOverlayFactory,
                gameSession, loyaltyService, lobbyApi, executionStrategies, trsService, registrationReminderService,
                uiFactory, remoteResourceManager, commandFactory, machineTable, personalOffersService, tooltipNotificationController,
                featureWidget, fbEventLogger, paymentSystem, gamerSettings, bonusApi)
        {
            _machinesEventAggregator = machinesEventAggregator;
            _gameSession = gameSession;
            _lobbyApi = lobbyApi;
        }

        /// <summary>
        /// When experience has reached the next level, fresh jackpots replace those in the response
        /// and are published on NewJackpotValueSubject; a gameId of 0 skips publishing. Base
        /// handling runs after the fetch completes, or at once when no level-up is due.
        /// </summary>
        protected override async void OnlevelUpEntered(SpinResponseEx current)
        {
            if (_gameSession.Experience >= _gameSession.UserInfo.next_level_experience)
            {
                var gameDescr = await GetProgressivesTask(GameId);
                if (gameDescr.gameId != 0)
                {
                    current.ProgressiveJackpots = gameDescr.jackpots.ToArray();
                    _machinesEventAggregator.NewJackpotValueSubject.OnNext(current);
                }
            }

            base.OnlevelUpEntered(current);
        }

        /// <summary>
        /// Any exception is logged and turned into an empty GameJackpots, so OnlevelUpEntered still
        /// reaches its base call.
        /// </summary>
        private async Task<GameJackpots> GetProgressivesTask(int gameId)
        {
            try
            {
                Log.Debug("Get progressive saves of games");
                var response = await _lobbyApi.GetGameProgressiveJackpot(gameId);
                return response;
            }
            catch (Exception ex)
            {
                Log.Warn("Failed to get progressive saves of games", ex);
                return new GameJackpots();
            }
        }
    }
}
