/*
 * Ties the jackpot tiers of the base bonus jackpot component to the current bet. On every bet
 * change it enables each tier whose per-line threshold the bet meets and disables the others,
 * shows a tooltip on tiers that have just become locked, and sets the bonus type to the id of the
 * last enabled tier. That bonus type is pushed into the first bonus icon entry, the icon
 * enumerator, the banner state and, before each spin request, the action plan builder.
 * JackpotInitialize creates the tooltip state and must run before OnBetChanged can work.
 * OnInitialize hooks state-machine events that OnStop unhooks, and it subscribes to new jackpot
 * values, re-applying the current bet each time so the thresholds are checked again. The welcome
 * popup maps three bet buttons to the top jackpot tiers and sets the bet and reel icons when one
 * is chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core;
using Evtero;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Fsm;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame.StateMachine;
using SF.Common;
using SF.Common.Screen;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Networking.Model;
using Bet = BRITEVEX.Machines.Bet;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Utils;
using VDS.Areas.MachineScreen.Components.Jackpots;

namespace VDS.Areas.MachineScreen.Slots.Game1040
{
    class DiscoDazeJackpotComponent : Components.Jackpots.BonusJackpotComponent
    {
        private IDisposable _machinesEventAggregatorSubscriber;

        private readonly BetManager _betManager;
        private readonly NavigationStack _navigationStack;
        private readonly MachinesEventAggregator _machinesEventAggregator;

        /// <summary>
        /// Maps a jackpot id to true when that tier is locked because the bet is too low; it is
        /// built in JackpotInitialize.
        /// </summary>
        private Dictionary<int, bool> _jackpotTooltips;

        /// <summary>
        /// The {0} placeholder in these names is filled with the tier's iconCount, not its id.
        /// </summary>
        const string JackpotTooltipName = "ToolTip{0}";
        const string JackpotPrizesFieldsName = "JackpotPrizes";
        const string JackpotEnable = "enable_{0}";
        const string JackpotDisable = "disable_{0}";

        public DiscoDazeJackpotComponent(GameSession gameSession,
                                         BetManager betManager,
                                         IGameContentProvider gameContentProvider,
                                         ScreenSettings screenSettings,
                                         Navigator navigator,
                                         NavigationStack navigationStack,
                                         Game game,
                                         AppEventAggregator appEventAggregator,
                                         ShareSettings shareSettings,
                                         MachinesEventAggregator machinesEventAggregator)
            : base(gameSession,
                   betManager,
                   gameContentProvider,
                   screenSettings,
                   navigator,
                   navigationStack,
                   game,
                   appEventAggregator,
                   shareSettings,
                   machinesEventAggregator)
        {
            _betManager = betManager;
            _navigationStack = navigationStack;
            _machinesEventAggregator = machinesEventAggregator;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            var gameStateMachine = GameEnvironment.GameStateMachine;
            gameStateMachine.StopToBonus.Triggered += StopToBonusTriggered;
            gameStateMachine.MakeRequest.Entering += OnMakeRequestEntering;

            // Every new jackpot value re-sets the current bet, which re-runs the threshold checks;
            // the subscription is released in OnDispose.
            _machinesEventAggregatorSubscriber = _machinesEventAggregator
                                                     .NewJackpotValueSubject
                                                     .WeakSubscribe(this, (component, resp) => _betManager.SetBet(_betManager.CurrentBet.Id, false));
        }

        void OnMakeRequestEntering()
        {
            // Passes the current bonus type to the action plan builder before each spin request is
            // built.
            GameEnvironment.GetActionPlanBuilder<DiscoDazeActionPlanBuilder>().BonusType = JackpotType;
        }

        private void StopToBonusTriggered(Event obj)
        {
            // Cuts short every jackpot animation when the reels stop into a bonus.
            foreach (var jackpot in JackpotObjects.Values)
            {
                jackpot.InterruptAnimator();
            }
        }

        protected override void OnStop()
        {
            var gameStateMachine = GameEnvironment.GameStateMachine;
            // Removes exactly the handlers added in OnInitialize so they no longer fire after the
            // component stops.
            gameStateMachine.StopToBonus.Triggered -= StopToBonusTriggered;
            gameStateMachine.MakeRequest.Entering -= OnMakeRequestEntering;
            base.OnStop();
        }

        protected override void OnDispose()
        {
            _machinesEventAggregatorSubscriber.Dispose();
            base.OnDispose();
        }

        protected override void OnBetChanged(Bet newBet)
        {
            base.OnBetChanged(newBet);

            int index = 0;

            var jackpotPrizesFieldsObj = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);
            // A copy of the old lock states, taken because _jackpotTooltips is overwritten in the
            // loop below and the two have to be compared afterwards.
            var prevJackpotTooltips = new Dictionary<int, bool>();
            foreach (var item in _jackpotTooltips)
            {
                prevJackpotTooltips.Add(item.Key, item.Value);
            }
            foreach (var jackpotInfo in JackpotObjects.Values)
            {
                var jackpotTooltip = jackpotPrizesFieldsObj.FindById<SceneObject>(string.Format(JackpotTooltipName, jackpotInfo.JackpotInfo.iconCount)).FindById<BitmapTextSceneObject>("MinBetText");
                jackpotTooltip.Text = jackpotInfo.JackpotInfo.maxTotalBet.ToShortenedString();
                // Compares the tier's total-bet threshold spread over MaxLines with the per-line
                // bet, e.g. maxTotalBet 500 and 25 lines need a line bet of at least 20.
                if (jackpotInfo.JackpotInfo.maxTotalBet / _betManager.MaxLines <= _betManager.CurrentBet.Value)
                {
                    EnableJackpot(jackpotInfo.JackpotInfo.id);
                    _jackpotTooltips[jackpotInfo.JackpotInfo.id] = false;
                    // Ends as the id of the last enabled tier in JackpotObjects order, or 0 when
                    // no tier is enabled.
                    index = jackpotInfo.JackpotInfo.id;
                }
                else
                {
                    DisableJackpot(jackpotInfo.JackpotInfo.id);
                    _jackpotTooltips[jackpotInfo.JackpotInfo.id] = true;
                }
            }

            foreach (var jackpot in _jackpotTooltips)
            {
                // A tooltip is shown only when a tier goes from enabled to locked; tiers that stay
                // locked or become enabled get hide_tooltip. The lookup relies on every key having
                // been added in JackpotInitialize.
                if (prevJackpotTooltips[jackpot.Key] == false && jackpot.Value == true)
                {
                    ShowTooltip(jackpot.Key, true);
                }
                else
                {
                    ShowTooltip(jackpot.Key, false);
                }
            }

            ChangeBonusType(index);
        }

        void ChangeBonusType(int newBonusType)
        {
            // The first bonus icon value carries the current bonus type added to it, so the old
            // type is subtracted and the new one added, e.g. 10 with type 2 changed to type 1
            // becomes 10 - 2 + 1 = 9.
            var prevValue = Params.BonusIcons[0];
            prevValue -= JackpotType;

            // Removing and inserting at index 0 replaces the value in place and keeps the order of
            // the other icons.
            Params.BonusIcons.RemoveAt(0);
            Params.BonusIcons.Insert(0, prevValue + newBonusType);
            JackpotType = newBonusType;
            (GameEnvironment.IconEnumerator as DiscoDazeIconEnumerator).CurrentBonusType = newBonusType;

            var bannerObject = GameEnvironment.RootScene.FindById<SceneObject>("Banner");
            // The banner state name carries the bonus type, e.g. bet_0 when no tier is enabled.
            bannerObject.PostStateMachineEvent(string.Format("bet_{0}", newBonusType));
        }

        /// <summary>
        /// Rewrites every stopped reel cell showing a bonus icon to that icon's variant for the
        /// chosen tier, shifting its drawable index by 100 per bonus type, e.g. index 9 with type 2
        /// becomes 209.
        /// </summary>
        void ChangeInitialReels(int newBonusType)
        {
            for (int reelIndex = 0; reelIndex < Params.Reels; reelIndex++)
            {
                for (int lineIndex = 0; lineIndex < Params.Lines; lineIndex++)
                {
                    var entity = GameEnvironment.ReelEngine.GetStopedEntity(reelIndex, lineIndex);
                    // Cells without a stopped entity are skipped.
                    if (entity != null)
                    {
                        var drawableIndexComponent = GameEnvironment.ReelEngine.EntitiesEngine.GetComponentIndex(ReelsEngine.Components.ComponentNames.DrawableIndex);
                        int drawayleIndex = entity.Get<int>(drawableIndexComponent);
                        if (Params.BonusIcons.Contains(drawayleIndex))
                        {
                            drawayleIndex += 100 * newBonusType;
                            entity.Set(drawableIndexComponent, drawayleIndex);
                        }
                    }
                }
            }
        }

        protected override void JackpotInitialize(SpinResponseEx curResponse)
        {
            base.JackpotInitialize(curResponse);

            // All tiers start as enabled, so the first OnBetChanged treats every tier it locks as
            // a fresh transition and shows its tooltip.
            _jackpotTooltips = new Dictionary<int, bool>();
            foreach (var jackpotInfo in JackpotObjects.Values)
            {
                _jackpotTooltips.Add(jackpotInfo.JackpotInfo.id, false);
            }

            // Applies the current bet at once so tiers, tooltips and bonus type match it before
            // any bet change happens.
            OnBetChanged(_betManager.CurrentBet);
        }

        void InitJackpotBtnAction(SceneObject popup, string btnId, double minBet, Action action)
        {
            var btn = popup.FindById<Evtero.Scene.V2.Widgets.Button>(btnId);
            btn.Clicked += action;
            // minBet is a total bet (line bet times MaxLines), shown on the button's text.
            btn.FindById<BitmapTextSceneObject>("BetText").Text = minBet.ToCommaSeparatedString();
        }

        protected override async Task ShowJackpotWelcomePopup()
        {
            var popupContext = CreateJackpotWelcomePopupSceneObject();
            var popup = new PopupContractPreventClose<Unit>(popupContext, true);

            // Buttons run from the lowest to the highest tier; the loop fills Gold and Silver, and
            // Bronze takes the bets left over.
            var betButtons = new[] { "BronzeBtn", "SilverBtn", "GoldBtn" };
            var bets = _betManager.GetAvailableBets().ToList();

            // Sorted by ascending threshold, so the last three entries are the tiers behind the
            // three buttons.
            var sortedJackpots = JackpotObjects.Values.OrderBy(item => item.JackpotInfo.maxTotalBet).ToArray();
            for (int index = betButtons.Length - 1; index >= 1; index--)
            {
                // Index 2 takes the highest tier and index 1 the one below it, each converted to a
                // per-line threshold.
                double minJackpotByLineBet = sortedJackpots[sortedJackpots.Length - betButtons.Length + index].JackpotInfo.maxTotalBet / _betManager.MaxLines;
                try
                {
                    var filteredBetsByJackpotIndex = bets.FindAll(bet => bet.Value >= minJackpotByLineBet);
                    // Gold gets the lowest bet that reaches its tier; Silver gets the highest
                    // remaining bet that reaches its tier, which after Gold's bets are removed
                    // lies below Gold's threshold.
                    var minmaxBet = index == betButtons.Length - 1 ? filteredBetsByJackpotIndex.First() : filteredBetsByJackpotIndex.Last();
                    // A per-iteration copy, because the click lambda would otherwise capture the
                    // shared loop variable.
                    int buttonIndex = index;
                    InitJackpotBtnAction(popupContext, betButtons[index], minmaxBet.Value * _betManager.MaxLines,
                                 () => { _betManager.SetBet(minmaxBet.Id);
                                         ChangeInitialReels(sortedJackpots[sortedJackpots.Length - betButtons.Length + buttonIndex].JackpotInfo.id);
                                         popup.DoClose(Unit.Nothing); });
                    // Drops the qualifying bets from the end of the list, relying on the available
                    // bets being in ascending order. Example with bets 1, 2, 5, 10, 20, a Gold
                    // line threshold of 10 and a Silver line threshold of 2: Gold offers 10,
                    // leaving 1, 2, 5; Silver offers 5, leaving 1 for Bronze.
                    var qualifyingStart = bets.Count - filteredBetsByJackpotIndex.Count;
                    bets.RemoveRange(qualifyingStart, filteredBetsByJackpotIndex.Count);
                }
                catch
                {
                    popup.Dispose();
                    return;
                }
            }
            // Bronze offers the highest bet below Silver's threshold and resets the reel icons
            // with bonus type 0.
            if (bets.Count > 0)
            {
                var maximumBet = bets.Last();
                InitJackpotBtnAction(popupContext, betButtons[0], maximumBet.Value * _betManager.MaxLines,
                                () => { _betManager.SetBet(maximumBet.Id); ChangeInitialReels(0); popup.DoClose(Unit.Nothing); });
            }

            var genericContext = new SF.Common.UI.ViewContext.GenericShowingBehaviorWithFadeOutTask
            {
                FadeOutTask = async () =>
                {
                    var name = JackpotWelcomePopupHideAnimation;
                    await popupContext.WaitForAnimationComplete(name, StopToken);
                }
            };
            await this.ShowPopupOnGameViewContext(popup, StopToken, genericContext);
            // The popup is disposed once showing completes.
            popup.Dispose();
        }

        protected override SOLMETOR.Areas.MachineScreen.SelfProgressiveJackpot.LocalJackpotPopup CreateJackpotPopup(SceneObject popupContext, int jackpotNumber)
        {
            return new DiscoDazeLocalJackpotPopup(popupContext)
            {
                JackpotNumber = jackpotNumber
            };
        }

        protected override string JackpotWinPopupHideAnimation
        {
            get { return "disappearance"; }
        }

        protected override string JackpotWelcomePopupHideAnimation { get { return "bet_level_hide"; } }

        protected override SceneObject CreateJackpotWelcomePopupSceneObject()
        {
            // Picks the popup scene that matches the screen's aspect ratio.
            var betLevelObj = ResourceHierarchyHolder
                .Map["common/popups"]
                .Load<SceneObject>(string.Format("sceneBetLevel{0}.object", ScreenController.ScreenRatio.AsAspectString()));
            betLevelObj.Initialize();
            // Starts the popup in its bet_level state before it is shown.
            betLevelObj.PostStateMachineEvent("bet_level");
            return betLevelObj;
        }

        protected override SceneObject CreateJackpotWinPopupSceneObject()
        {
            var winPopup = ResourceHierarchyHolder
                .Map["common/popups"]
                .Load<SceneObject>(string.Format("sceneWin{0}.object", ScreenController.ScreenRatio.AsAspectString()));
            winPopup.Initialize();
            return winPopup;
        }

        void EnableJackpot(int jackpotIndex)
        {
            var jackpotTooltipsObj = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);
            // JackpotObjects is indexed by the tier id passed in, while the event name uses the
            // tier's iconCount.
            jackpotTooltipsObj.PostStateMachineEvent(string.Format(JackpotEnable, JackpotObjects[jackpotIndex].JackpotInfo.iconCount));
            jackpotTooltipsObj.FindById<SceneObject>(string.Format(JackpotTooltipName,
                (JackpotObjects[jackpotIndex].JackpotInfo.iconCount))).TouchEvent -= OnTooltipClicked;
        }

        void DisableJackpot(int jackpotIndex)
        {
            var jackpotTooltipsObj = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);
            jackpotTooltipsObj.PostStateMachineEvent(string.Format(JackpotDisable, JackpotObjects[jackpotIndex].JackpotInfo.iconCount));
        }

        void ShowTooltip(int jackpotIndex, bool showTooltip)
        {
            var jackpotTooltipsObj = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);
            var tooltip = jackpotTooltipsObj.FindById<SceneObject>(string.Format(JackpotTooltipName, JackpotObjects[jackpotIndex].JackpotInfo.iconCount));
            if (showTooltip)
            {
                // Showing the tooltip also attaches the touch handler that EnableJackpot later
                // removes.
                tooltip.PostStateMachineEventAsync("show_tooltip");
                tooltip.TouchEvent += OnTooltipClicked;
            }
            else
            {
                tooltip.PostStateMachineEventAsync("hide_tooltip");
            }
        }

        void OnTooltipClicked(SceneObject tooltip, AbstractTouchEvent abstractTouchEvent)
        {
            // A touch on a locked tier's tooltip replays its show animation.
            tooltip.PostStateMachineEventAsync("show_tooltip");
        }
    }
}
