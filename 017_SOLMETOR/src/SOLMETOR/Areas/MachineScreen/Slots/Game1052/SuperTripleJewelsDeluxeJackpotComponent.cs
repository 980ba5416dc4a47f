/*
 * Drives this slot game's jackpot display from the total bet. Each jackpot whose maxTotalBet is
 * above the current total bet is put in its disabled state on the JackpotPrizes scene object, and
 * the others are enabled. A tooltip showing jackpot 1's threshold is then shown or hidden to
 * match. OnBetChanged does this work: it runs after every bet change and once from
 * JackpotInitialize, and each new jackpot value received through the subscription made in
 * OnInitialize sets the current bet again. The welcome popup offers two bets on either side of the
 * same threshold, and the nested popup class maps a jackpot number to a scene mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.Screen;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using Bet = BRITEVEX.Machines.Bet;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Utils;
using VDS.Areas.MachineScreen.Components.Jackpots;
using SOLMETOR.Areas.MachineScreen.SelfProgressiveJackpot;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1052
{
    /// <summary>
    /// OnBetChanged and the welcome popup index the base JackpotObjects dictionary by
    /// JackpotPrizeId directly, and a Dictionary indexer throws KeyNotFoundException when that key
    /// is absent.
    /// </summary>
    internal class SuperTripleJewelsDeluxeJackpotComponent : ChooseJackpotComponent
    {
        /// <summary>
        /// Created in OnInitialize and disposed in OnDispose, so it stays null until OnInitialize
        /// has run.
        /// </summary>
        private IDisposable _machinesEventAggregatorSubscriber;
        private readonly BetManager _betManager;
        private readonly MachinesEventAggregator _machinesEventAggregator;
        /// <summary>
        /// Tooltip state left by the last OnBetChanged pass; the next pass compares against it to
        /// decide whether to show or hide the tooltip.
        /// </summary>
        private bool _isToolTipEnabled;

        /// <summary>
        /// Key of the jackpot whose maxTotalBet supplies both the tooltip text and the welcome
        /// popup's bet threshold.
        /// </summary>
        private const int JackpotPrizeId = 1;

        private const string JackpotPrizesFieldsName = "JackpotPrizes";
        /// <summary>
        /// Formatted with a jackpot's iconCount, so an iconCount of 3 posts "enable_3", and
        /// "disable_3" for the format below.
        /// </summary>
        private const string JackpotEnable = "enable_{0}";
        private const string JackpotDisable = "disable_{0}";

        private const string IntroPopupEnableButtonName = "GoldBtn";
        private const string IntroPopupDisableButtonName = "SilverBtn";

        public Dictionary<int, JackpotPrizeObject> Jackpots { get { return JackpotObjects; } }

        public bool JackpotWon
        {
            get;
            set;
        }

        public bool IsJackpotsEnabled
        {
            get;
            set;
        }

        protected override string JackpotWelcomePopupHideAnimation
        {
            get { return "bet_level_hide"; }
        }

        protected override string JackpotWinPopupHideAnimation
        {
            get { return "disappearance"; }
        }

        public SuperTripleJewelsDeluxeJackpotComponent(GameSession gameSession, BetManager betManager, IGameContentProvider gameContentProvider, ScreenSettings screenSettings, Navigator navigator, NavigationStack navigationStack, Game game, AppEventAggregator appEventAggregator, ShareSettings shareSettings, MachinesEventAggregator machinesEventAggregator) : base(gameSession, betManager, gameContentProvider, screenSettings, navigator, navigationStack, game, appEventAggregator, shareSettings, machinesEventAggregator)
        {
            _betManager = betManager;
            _machinesEventAggregator = machinesEventAggregator;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Each new jackpot value re-applies the current bet id with false as the second
            // argument, whereas the popup buttons pass true.
            _machinesEventAggregatorSubscriber = _machinesEventAggregator.NewJackpotValueSubject.WeakSubscribe<SuperTripleJewelsDeluxeJackpotComponent, SpinResponseEx>(this, (component, resp) =>
            {
                _betManager.SetBet(_betManager.CurrentBet.Id, false);
            });
        }

        protected override void OnDispose()
        {
            _machinesEventAggregatorSubscriber.Dispose();
            base.OnDispose();
        }

        protected override void OnBetChanged(Bet newBet)
        {
            base.OnBetChanged(newBet);

            bool prevIsToolTipEnabled = _isToolTipEnabled;

            // Both the flag and IsJackpotsEnabled are overwritten on every pass, so after the loop
            // they hold the outcome for whichever jackpot the dictionary yields last.
            foreach (var jackpotPrize in JackpotObjects.Values)
            {
                // A jackpot is locked while its maxTotalBet is above the total bet: with
                // maxTotalBet 500, a total bet of 250 disables it and any total bet of 500 or more
                // enables it.
                if (jackpotPrize.JackpotInfo.maxTotalBet > _betManager.TotalBet)
                {
                    DisableJackpot(jackpotPrize.JackpotInfo.id);
                    _isToolTipEnabled = true;
                }
                else
                {
                    EnableJackpot(jackpotPrize.JackpotInfo.id);
                    _isToolTipEnabled = false;
                }
            }

            // Both text fields show jackpot 1's threshold, shortened by ToShortenedString,
            // whatever the loop decided.
            var toolTip = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName).FindById<SceneObject>("ToolTip");
            var minBetText = toolTip.FindById<TextRendererSceneObject>("MinBetText");
            var minBetBgText = toolTip.FindById<TextRendererSceneObject>("MinBetBgText");
            var jackpotInfo = JackpotObjects[JackpotPrizeId].JackpotInfo;
            minBetText.EditedLine.Text = jackpotInfo.maxTotalBet.ToShortenedString(3, "#,0", true);
            minBetBgText.EditedLine.Text = jackpotInfo.maxTotalBet.ToShortenedString(3, "#,0", true);

            // The tooltip is shown only on a false-to-true change. A true-to-true change does
            // nothing, so the tooltip is not shown again and OnTooltipClicked is not attached
            // twice. True-to-false and false-to-false changes both hide it.
            if (!prevIsToolTipEnabled && _isToolTipEnabled)
            {
                ShowTooltip(true);
            }
            else if (!prevIsToolTipEnabled || !_isToolTipEnabled)
            {
                ShowTooltip(false);
            }
        }

        protected override SceneObject CreateJackpotWelcomePopupSceneObject()
        {
            // The asset name includes the screen aspect string so each ratio loads its own layout,
            // and Initialize runs before the popup is returned.
            var popup = ResourceHierarchyHolder.Map["common/popups"].Load<SceneObject>(string.Format("sceneBetLevelPopup{0}.object", ScreenController.ScreenRatio.AsAspectString()));
            popup.Initialize();
            return popup;
        }

        protected override SceneObject CreateJackpotWinPopupSceneObject()
        {
            var popup = ResourceHierarchyHolder.Map["common/popups"].Load<SceneObject>(string.Format("sceneProgressiveWinPopup{0}.object", ScreenController.ScreenRatio.AsAspectString()));
            popup.Initialize();
            return popup;
        }

        protected override void JackpotInitialize(SpinResponseEx curResponse)
        {
            // Base initialization runs first, then the current bet goes through OnBetChanged so
            // the jackpot states and tooltip match it from the start.
            base.JackpotInitialize(curResponse);
            OnBetChanged(_betManager.CurrentBet);
        }

        protected override async Task ShowJackpotWelcomePopup()
        {
            var popupContext = CreateJackpotWelcomePopupSceneObject();

            var tokenSource = new CancellationTokenSource();

            // Sorted ascending by per-line value; the RemoveRange call below depends on this
            // order.
            var availableBets = _betManager.GetAvailableBets().OrderBy(bet => bet.Value).ToList();
            var icon1 = JackpotObjects[JackpotPrizeId].JackpotInfo;
            // Per-line threshold: a maxTotalBet of 500 with MaxLines 5 gives 100, so only bets of
            // at least 100 per line reach the jackpot.
            double icon1MinBet = icon1.maxTotalBet / _betManager.MaxLines;

            var icon1BetList = availableBets.FindAll(bet => bet.Value >= icon1MinBet);

            // With no qualifying bet, the method returns without showing the popup.
            if (icon1BetList.Count == 0)
                return;

            // Smallest qualifying bet. Its button shows Value times MaxLines, for example 100 × 5
            // = 500.
            var enableBet = icon1BetList.First();

            using (var popup = new PopupContractPreventClose<Unit>(popupContext, true))
            {
                InitJackpotBtnAction(popupContext, IntroPopupEnableButtonName, enableBet.Value * _betManager.MaxLines, () =>
                {
                    _betManager.SetBet(enableBet.Id, true);
                    tokenSource.Cancel();
                    popup.DoClose(Unit.Nothing);
                });

                // Because the list is sorted, the qualifying bets form its tail. Removing that
                // many from index Count − icon1Count leaves only bets below the threshold: with 6
                // bets of which 2 qualify, indices 4 and 5 are removed.
                var notAvailableBetsIndex = availableBets.Count - icon1BetList.Count;
                availableBets.RemoveRange(notAvailableBetsIndex, icon1BetList.Count);

                // If every bet qualifies there is no lower bet to offer, so the popup is not
                // shown; the using block still disposes it.
                if (availableBets.Count == 0)
                    return;

                // Largest bet below the threshold, offered on the second button.
                var disableJackpotBet = availableBets.Last();

                InitJackpotBtnAction(popupContext, IntroPopupDisableButtonName, disableJackpotBet.Value * _betManager.MaxLines, () =>
                {
                    _betManager.SetBet(disableJackpotBet.Id, true);
                    tokenSource.Cancel();
                    popup.DoClose(Unit.Nothing);
                });

                // The fade-out waits for JackpotWelcomePopupHideAnimation on the Modes child and
                // is cancelled through StopToken.
                var behavior = new SF.Common.UI.ViewContext.GenericShowingBehaviorWithFadeOutTask()
                {
                    FadeOutTask = () => popupContext.FindById<SceneObject>("Modes").WaitForAnimationComplete(JackpotWelcomePopupHideAnimation, StopToken)
                };

                await ShowPopupOnGameViewContext(popup, StopToken, behavior);
            }
        }

        /// <summary>
        /// Returns the nested popup class, so setting JackpotNumber selects the matching scene
        /// mode.
        /// </summary>
        protected override LocalJackpotPopup CreateJackpotPopup(SceneObject popupContext, int jackpotNumber)
        {
            return new SuperTripleJewelsDeluxeLocalJackpotPopup(popupContext)
            {
                JackpotNumber = jackpotNumber
            };
        }

        /// <summary>
        /// Posts the enable event for this jackpot's iconCount and detaches the tooltip tap handler
        /// that ShowTooltip(true) attached.
        /// </summary>
        private void EnableJackpot(int jackpotIndex)
        {
            var jackpotPrize = JackpotObjects[jackpotIndex].JackpotInfo;

            var prizesFields = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);

            prizesFields.PostStateMachineEvent(string.Format(JackpotEnable, jackpotPrize.iconCount));
            var tooltip = prizesFields.FindById<SceneObject>("ToolTip");
            tooltip.TouchEvent -= OnTooltipClicked;

            IsJackpotsEnabled = true;
        }

        private void DisableJackpot(int jackpotIndex)
        {
            var jackpotPrize = JackpotObjects[jackpotIndex].JackpotInfo;

            var prizesFields = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);

            IsJackpotsEnabled = false;

            prizesFields.PostStateMachineEvent(string.Format(JackpotDisable, jackpotPrize.iconCount));
        }

        /// <summary>
        /// Showing attaches OnTooltipClicked so that a tap posts show_tooltip again. Hiding posts
        /// asynchronously and leaves detaching the handler to EnableJackpot.
        /// </summary>
        private void ShowTooltip(bool isShow)
        {
            var prizesFields = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);

            var tooltip = prizesFields.FindById<SceneObject>("ToolTip");

            if (isShow)
            {
                tooltip.TouchEvent += OnTooltipClicked;
                tooltip.PostStateMachineEvent("show_tooltip");
            }
            else
            {
                tooltip.PostStateMachineEventAsync("hide_tooltip");
            }
        }

        /// <summary>
        /// Public route by which bonus-game code reaches the protected win popup.
        /// </summary>
        public Task ShowJackpotWinPopupFromBonus(int jackpotNumber, double jackpotPrize)
        {
            return ShowJackpotWinPopup(jackpotNumber, jackpotPrize);
        }

        /// <summary>
        /// Sets the stored prize to zero and passes the same info object back through
        /// UpdateJackpotInfo with true.
        /// </summary>
        public void ResetJackpot(int jackpotId)
        {
            var jackpotObject = JackpotObjects[jackpotId];
            jackpotObject.JackpotInfo.prize = 0;
            jackpotObject.UpdateJackpotInfo(jackpotObject.JackpotInfo, true);
        }

        /// <summary>
        /// Attaches the click action and writes the given total bet on the button's BetText. The
        /// popup is built fresh on each call, so handlers do not pile up across popups.
        /// </summary>
        private void InitJackpotBtnAction(SceneObject popup, string btnId, double minBet, Action action)
        {
            var button = popup.FindById<Button>(btnId);
            button.Clicked += action;

            var betText = button.FindById<BitmapTextSceneObject>("BetText");
            betText.Text = minBet.ToCommaSeparatedString();
        }

        private void OnTooltipClicked(SceneObject tooltip, Evtero.Events.AbstractTouchEvent abstractTouchEvent)
        {
            // Only taps show the tooltip again; other touch events are ignored.
            if (abstractTouchEvent is Evtero.Events.TapEvent)
            {
                tooltip.PostStateMachineEvent("show_tooltip");
            }
        }
    }

    /// <summary>
    /// Popup that switches its JackpotModes child to the scene mode of the winning jackpot number.
    /// </summary>
    public class SuperTripleJewelsDeluxeLocalJackpotPopup : LocalJackpotPopup
    {
        private readonly SceneObject _jackpotMode;

        public SuperTripleJewelsDeluxeLocalJackpotPopup(SceneObject rootSceneObject, bool shouldPreprocessJackpotNumber = true)
            : base(rootSceneObject, shouldPreprocessJackpotNumber)
        {
            _jackpotMode = rootSceneObject.FindById<SceneObject>("JackpotModes");
        }

        public override int JackpotNumber
        {
            // Only the setter is overridden: 1 posts "minor", 2 posts "major", and any other
            // number posts nothing.
            set
            {
                switch (value)
                {
                    case 1:
                        _jackpotMode.PostStateMachineEvent("minor");
                        break;
                    case 2:
                        _jackpotMode.PostStateMachineEvent("major");
                        break;
                }
            }
        }
    }
}
