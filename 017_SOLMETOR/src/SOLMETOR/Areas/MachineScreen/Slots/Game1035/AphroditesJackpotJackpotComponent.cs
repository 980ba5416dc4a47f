/*
 * Drives one progressive jackpot (prize index 1) that is available only at high enough bets. The
 * jackpot is enabled when the current per-line bet reaches the jackpot's total-bet threshold
 * divided by the bet manager's line count, and disabled otherwise. Each time OnBetChanged runs, it
 * re-checks this, posts enable or disable state events to the JackpotPrizes frame, and shows or
 * hides the matching disabled tooltip. ShowJackpotWelcomePopup offers two bet buttons, the
 * cheapest qualifying bet and the highest non-qualifying one. A subscription made in OnInitialize
 * and released in OnDispose re-submits the current bet to the bet manager whenever a new jackpot
 * value is published. The helpers look up the frame and tooltip by id from the root scene on every
 * call, so those scene objects must exist.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SOLMETOR.Areas.MachineScreen.Slots.Game1050;
using Evtero;
using Evtero.Components;
using Evtero.Content;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.Controllers;
using SF.Common.Screen;
using SF.Common.UI;
using SF.Common.UI.ViewContext;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using Bet = BRITEVEX.Machines.Bet;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Utils;
using VDS.Areas.MachineScreen;
using VDS.Areas.MachineScreen.Components.Jackpots;
using VDS.Areas.MachineScreen.Slots;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1035
{
    internal class AphroditesJackpotJackpotComponent : ChooseJackpotComponent
    {
        /// <summary>
        /// Index into JackpotObjects used by every lookup in this class; only this one entry is
        /// ever enabled, disabled or given a tooltip.
        /// </summary>
        private const int JackpotPrizeId = 1;

        private const string JackpotPrizesFieldsName = "JackpotPrizes";
        /// <summary>
        /// Format patterns filled with the jackpot's iconCount, so scene ids and state events match
        /// for the same jackpot; for example, an iconCount of 5 gives ToolTipDis5, enable_5 and
        /// disable_5.
        /// </summary>
        private const string TooltipDisabledFieldName = "ToolTipDis{0}";
        private const string JackpotEnable = "enable_{0}";
        private const string JackpotDisable = "disable_{0}";

        /// <summary>
        /// Welcome popup button ids: the first sets the cheapest bet that enables the jackpot, the
        /// second sets the highest bet below that threshold.
        /// </summary>
        private const string IntroPopupEnableButtonName = "GoldBtn";
        private const string IntroPopupDisableButtonName = "SilverBtn";

        private readonly MachinesEventAggregator _machinesEventAggregator;
        private readonly BetManager _betManager;
        private readonly NavigationStack _navigationStack;
        private readonly AppEventAggregator _appEventAggregator;

        private IDisposable _machinesEventAggregatorSubscriber;

        /// <summary>
        /// Starts true, so if the first OnBetChanged finds the bet too low, that counts as an
        /// enabled-to-disabled change and the disabled tooltip is shown.
        /// </summary>
        private bool _isJackpotEnabled = true;

        private string _jackpotWelcomePopupHideAnimation;
        private string _jackpotWinPopupHideAnimation;

        public bool IsJackpotEnabled
        {
            get { return _isJackpotEnabled; }
        }

        public AphroditesJackpotJackpotComponent(GameSession gameSession, BetManager betManager, IGameContentProvider gameContentProvider,
            ScreenSettings screenSettings, Navigator navigator, NavigationStack navigationStack, Game game, AppEventAggregator appEventAggregator, ShareSettings shareSettings, MachinesEventAggregator machinesEventAggregator)
            : base(gameSession, betManager, gameContentProvider, screenSettings, navigator, navigationStack, game, appEventAggregator,
                shareSettings, machinesEventAggregator)
        {
            _betManager = betManager;
            _navigationStack = navigationStack;
            _appEventAggregator = appEventAggregator;
            _machinesEventAggregator = machinesEventAggregator;

        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Whenever a new jackpot value is published, the current bet id is passed back to
            // SetBet with false, unlike the popup buttons, which pass true; the handle is kept so
            // OnDispose can release it.
            _machinesEventAggregatorSubscriber = _machinesEventAggregator.NewJackpotValueSubject.WeakSubscribe(this, (component, resp) =>
            {
                _betManager.SetBet(_betManager.CurrentBet.Id, false);
            });
        }

        protected override void OnDispose()
        {
            // Released before the base dispose, which ends the reaction to new jackpot values.
            _machinesEventAggregatorSubscriber.Dispose();
            base.OnDispose();
        }

        protected override SceneObject CreateJackpotWinPopupSceneObject()
        {
            // Both popups are loaded from the common/popups map by a name suffixed with the
            // current screen aspect string, and are initialized before being returned.
            var popup = ResourceHierarchyHolder.Map["common/popups"].Load<SceneObject>("sceneProgressiveWinPopup" + ScreenController.ScreenRatio.AsAspectString() + ".object");
            popup.Initialize();
            return popup;
        }

        protected override SceneObject CreateJackpotWelcomePopupSceneObject()
        {
            var popup = ResourceHierarchyHolder.Map["common/popups"].Load<SceneObject>("sceneBetLevelPopup" + ScreenController.ScreenRatio.AsAspectString() + ".object");
            popup.Initialize();
            return popup;
        }

        protected override SceneObject JackpotWinPopupHideAnimationObject(SceneObject popupContext)
        {
            // The win popup hides on its Modes child, the same child the welcome popup's fade-out
            // waits on.
            return popupContext.FindById<SceneObject>("Modes");
        }

        protected override string JackpotWelcomePopupHideAnimation
        {
            get { return "bet_level_hide"; }
        }

        protected override string JackpotWinPopupHideAnimation
        {
            get { return "result_popup_hide"; }
        }

        protected override async Task ShowJackpotWelcomePopup()
        {
            var popupContext = CreateJackpotWelcomePopupSceneObject();
            var popup = new PopupContractPreventClose<Unit>(popupContext, true);


            // Sorted ascending, so the qualifying bets, which FindAll returns in the same order,
            // form a contiguous tail of this list.
            var allowedBets = _betManager.GetAvailableBets().OrderBy(bet => bet.Value).ToList();

            // The threshold is a total bet, so it is divided by the line count to compare with
            // per-line values; for example, maxTotalBet 5000 with 50 lines gives 100, so of the
            // bets 20, 50, 100 and 200, the last two qualify.
            var minBet = JackpotObjects[JackpotPrizeId].JackpotInfo.maxTotalBet/_betManager.MaxLines;
            var enableBetsList = allowedBets.FindAll(bet => bet.Value >= minBet);
            // If no available bet reaches the minimum, there is no bet to enable the jackpot
            // with, so the popup is disposed without being shown.
            if (enableBetsList.Count == 0)
            {
                popup.Dispose();
                return;
            }
            // allowedBets is sorted ascending, so this is the cheapest bet that qualifies for the
            // jackpot.
            var enableBet = enableBetsList.First();
            // The label shows the total bet, which is the per-line value times the line count: 100
            // times 50 gives 5000 in the example.
            InitJackpotBtnAction(popupContext, IntroPopupEnableButtonName, enableBet.Value * _betManager.MaxLines, () =>
            {
                _betManager.SetBet(enableBet.Id, true);
                popup.DoClose(Unit.Nothing);
            });

            // Drops the qualifying tail: with four bets of which two qualify, RemoveRange(2, 2)
            // leaves 20 and 50, and 50 becomes the disable bet, labelled 2500.
            var countToReduce = allowedBets.Count - enableBetsList.Count;

            allowedBets.RemoveRange(countToReduce, enableBetsList.Count);

            // When every available bet qualifies, no bet keeps the jackpot off, so the popup is
            // disposed without being shown.
            if (allowedBets.Count == 0)
            {
                popup.Dispose();
                return;
            }

            var disableBet = allowedBets.Last();
            InitJackpotBtnAction(popupContext, IntroPopupDisableButtonName, disableBet.Value * _betManager.MaxLines, () =>
            {
                _betManager.SetBet(disableBet.Id, true);
                popup.DoClose(Unit.Nothing);
            });

            // Closing waits for the welcome hide animation on the Modes child, with StopToken
            // passed along.
            var popupHideTask = new GenericShowingBehaviorWithFadeOutTask
            {
                FadeOutTask = () => popupContext.FindById<SceneObject>("Modes").WaitForAnimationComplete(JackpotWelcomePopupHideAnimation, StopToken)
            };
            // Awaited until the popup has closed; it is disposed only afterwards.
            await ShowPopupOnGameViewContext(popup, StopToken, popupHideTask);

            popup.Dispose();
        }

        protected override void OnBetChanged(Bet newBet)
        {
            base.OnBetChanged(newBet);

            var jackpotInfo = JackpotObjects[JackpotPrizeId].JackpotInfo;
            var prevIsJackpotEnabled = _isJackpotEnabled;

            var jackpotPrizesFrame = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);
            var tooltipDisabledFrame = jackpotPrizesFrame.FindById<SceneObject>(string.Format(TooltipDisabledFieldName, jackpotInfo.iconCount));

            var minBetText = tooltipDisabledFrame.FindById<TextRendererSceneObject>("MinBetText");
            // The disabled tooltip shows the total threshold in shortened form, refreshed on each
            // bet change.
            minBetText.EditedLine.Text = jackpotInfo.maxTotalBet.ToShortenedString();

            // Enabled when the per-line threshold is at most the current bet: with a threshold of
            // 100, a bet of 100 enables the jackpot and a bet of 50 disables it.
            if (jackpotInfo.maxTotalBet/_betManager.MaxLines <= _betManager.CurrentBet.Value)
            {
                EnableJackpot(JackpotPrizeId);
                _isJackpotEnabled = true;
            }
            else
            {
                DisableJackpot(JackpotPrizeId);
                _isJackpotEnabled = false;
            }

            // The disabled tooltip is opened only when the jackpot changes from enabled to
            // disabled. Every other transition posts a hide instead.
            if (prevIsJackpotEnabled && !_isJackpotEnabled)
            {
                ShowTooltip(JackpotPrizeId, true);
            }
            else if (prevIsJackpotEnabled || _isJackpotEnabled)
            {
                // A disabled-to-disabled change reaches neither branch, so no tooltip event is
                // posted then.
                ShowTooltip(JackpotPrizeId, false);
            }
        }


        /// <summary>
        /// Adds the action to the button's Clicked event and writes maxBet, already a total across
        /// lines, into the button's BetText child.
        /// </summary>
        private void InitJackpotBtnAction(SceneObject popup, string btnId, double maxBet, Action action)
        {
            var button = popup.FindById<Button>(btnId);
            button.Clicked += action;
            var buttonBetText = button.FindById<BitmapTextSceneObject>("BetText");
            buttonBetText.Text = maxBet.ToCommaSeparatedString();
        }

        /// <summary>
        /// Posts enable_{iconCount} and detaches OnTooltipClicked from the disabled tooltip, so
        /// taps no longer re-show it while the jackpot is on.
        /// </summary>
        private void EnableJackpot(int jackpotIndex)
        {
            var jackpotInfo = JackpotObjects[jackpotIndex].JackpotInfo;

            var jackpotPrizesFrame = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);
            jackpotPrizesFrame.PostStateMachineEvent(string.Format(JackpotEnable, jackpotInfo.iconCount));

            var tooltip = jackpotPrizesFrame.FindById<SceneObject>(string.Format(TooltipDisabledFieldName, jackpotInfo.iconCount));
            tooltip.TouchEvent -= OnTooltipClicked;
        }

        /// <summary>
        /// Only posts disable_{iconCount}; the tooltip's touch handler is attached by ShowTooltip,
        /// and only when the disabling is a transition.
        /// </summary>
        private void DisableJackpot(int jackpotIndex)
        {
            var jackpotInfo = JackpotObjects[jackpotIndex].JackpotInfo;

            var jackpotPrizesFrame = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);
            jackpotPrizesFrame.PostStateMachineEvent(string.Format(JackpotDisable, jackpotInfo.iconCount));
        }

        /// <summary>
        /// With true, hooks OnTooltipClicked so later taps re-show the tooltip, then shows it once;
        /// with false, posts hide_tooltip without awaiting it.
        /// </summary>
        private void ShowTooltip(int jackpotIndex, bool showTooltip)
        {
            var jackpotInfo = JackpotObjects[jackpotIndex].JackpotInfo;

            var jackpotPrizesFrame = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);
            var tooltip = jackpotPrizesFrame.FindById<SceneObject>(string.Format(TooltipDisabledFieldName, jackpotInfo.iconCount));

            if (showTooltip)
            {
                tooltip.TouchEvent += OnTooltipClicked;
                ShowTooltip(tooltip);
            }
            else
            {
                tooltip.PostStateMachineEventAsync("hide_tooltip");
            }
        }

        /// <summary>
        /// Lets a tap on the disabled tooltip replay the show sequence while the jackpot stays
        /// disabled.
        /// </summary>
        private void OnTooltipClicked(SceneObject tooltip, Evtero.Events.AbstractTouchEvent abstractTouchEvent)
        {
            ShowTooltip(tooltip);
        }

        /// <summary>
        /// Because this is async void, callers do not wait for it: hide_tooltip is posted only
        /// after the awaited show_tooltip event completes, giving a show-then-hide sequence.
        /// </summary>
        private async void ShowTooltip(SceneObject tooltip)
        {
            await tooltip.PostStateMachineEventAsync("show_tooltip");
            tooltip.PostStateMachineEvent("hide_tooltip");
        }
    }
}
