/*
 * Drives this machine's bet-tier features: the bonus icon on the reels, jackpot enable states, a
 * minimum-bet tooltip, a bet-level welcome popup and the jackpot win popup. Tier data is read once
 * from the start response's VDS features into a map from bonus icon id to minimum total bet. Every
 * bet change then picks an icon, pushes it into the shared RubyGoldIconEnumerator and
 * Params.BonusIcons, and posts state events to the jackpot and banner scene objects. Until
 * JackpotInitialize has built the map, bet changes keep icon 2.
 */
using SF;

using Evtero;
using Evtero.Components;
using Evtero.Ext;
using Evtero.Scene.V2;

using Newtonsoft.Json;

using SF.Common;
using SF.Common.Screen;
using SF.Common.UI;
using SF.Common.Utils;

using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Settings;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VDS.Areas.MachineScreen.Components.Jackpots;
using Bet = BRITEVEX.Machines.Bet;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1036
{
    class RubyGoldJackpotComponent : ChooseJackpotComponent
    {
        /// <summary>
        /// This is the icon used when no tier is reached. It is also the offset from a record's
        /// reelGroupId to its icon id (group 0 → icon 2, group 1 → icon 3), and it matches
        /// RubyGoldIconEnumerator.TemplateIconID.
        /// </summary>
        private const int DefaultBonusIcon = 2;
        private const string JackpotPrizesFieldsName = "JackpotPrizes";
        /// <summary>
        /// These are state machine event templates. {0} is filled with the jackpot's iconCount, so
        /// iconCount 5 gives enable_5.
        /// </summary>
        private const string JackpotEnable = "enable_{0}";
        private const string JackpotDisable = "disable_{0}";
        private readonly AppEventAggregator _appEventAggregator;
        private readonly MachinesEventAggregator _machinesEventAggregator;
        private readonly BetManager _betManager;
        private readonly NavigationStack _navigationStack;
        /// <summary>
        /// Maps bonus icon id to minimum total bet. It is built once by InitializeBonusIconsBets
        /// and is null until then.
        /// </summary>
        private Dictionary<int, double> _bonusIconsBets;
        /// <summary>
        /// Uses the same keys as _bonusIconsBets and holds each tier's ante multiplier.
        /// </summary>
        private Dictionary<int, double> _jackpotBetsMultipliers;
        private string _jackpotWinPopupHideAnimation;
        private double _bonusWin;
        /// <summary>
        /// This is the jackpot id shown by the win popup; -1 skips mode selection.
        /// </summary>
        private int _jackpotId;
        private SceneObject _jackpotWinPopup;
        private bool _isToolTipEnabled;
        /// <summary>
        /// RubyGoldEndBonusCommand reads this and skips the base end-of-bonus flow while it is
        /// true.
        /// </summary>
        public bool JackpotWon { get; set; }

        public RubyGoldJackpotComponent(GameSession gameSession, BetManager betManager, IGameContentProvider gameContentProvider, ScreenSettings screenSettings, Navigator navigator, NavigationStack navigationStack, Game game, AppEventAggregator appEventAggregator, ShareSettings shareSettings, MachinesEventAggregator machinesEventAggregator) : base(gameSession, betManager, gameContentProvider, screenSettings, navigator, navigationStack, game, appEventAggregator, shareSettings, machinesEventAggregator)
        {
            _betManager = betManager;
            _navigationStack = navigationStack;
            _appEventAggregator = appEventAggregator;
            _machinesEventAggregator = machinesEventAggregator;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The handler stays attached from here until OnStop removes it.
            GameEnvironment.GameStateMachine.StopToBonus.Triggered += StopToBonusTriggered;
        }

        /// <summary>
        /// When the state machine stops into the bonus, this interrupts the animator of every
        /// jackpot prize object.
        /// </summary>
        private void StopToBonusTriggered(Evtero.Events.Event obj)
        {
            foreach (JackpotPrizeObject jackpotBankObject in JackpotObjects.Values)
            {
                jackpotBankObject.InterruptAnimator();
            }
        }

        protected override void OnStop()
        {
            GameEnvironment.GameStateMachine.StopToBonus.Triggered -= StopToBonusTriggered;
            base.OnStop();
        }

        /// <summary>
        /// Besides bet changes, JackpotInitialize calls this directly to apply the current bet
        /// right after initialization.
        /// </summary>
        protected override void OnBetChanged(Bet newBet)
        {
            base.OnBetChanged(newBet);
            var bonusIconId = DefaultBonusIcon;

            // Until InitializeBonusIconsBets has run, _bonusIconsBets is null and no tier is
            // checked. The last entry in enumeration order whose minimum bet is
            // reached wins. If none is reached, icon 2 stays.
            foreach (var minBetIconId in _bonusIconsBets?.Keys ?? Enumerable.Empty<int>())
            {
                var minBet = _bonusIconsBets[minBetIconId];
                if (_betManager.TotalBet >= minBet)
                {
                    bonusIconId = minBetIconId;
                }
            }

            ChangeBonusIcon(bonusIconId);
            // The flag is saved before the loop so the show/hide decision below can compare old
            // and new values.
            var wasTooltipEnabled = _isToolTipEnabled;

            // A jackpot whose maxTotalBet is above TotalBet is disabled, and otherwise enabled.
            // _isToolTipEnabled and the banner state are overwritten on every iteration, so after
            // the loop both reflect only the last object in JackpotObjects order.
            foreach (JackpotPrizeObject jackpotBankObject in JackpotObjects.Values)
            {
                if (jackpotBankObject.JackpotInfo.maxTotalBet > _betManager.TotalBet)
                {
                    DisableJackpot(jackpotBankObject.JackpotInfo.id);
                    _isToolTipEnabled = true;
                }
                else
                {
                    EnableJackpot(jackpotBankObject.JackpotInfo.id);
                    _isToolTipEnabled = false;
                }
            }

            var tooltip = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName)
                .FindById<SceneObject>("ToolTip");
            var bitmapText = tooltip.FindById<BitmapTextSceneObject>("MinBetText");
            var bitmapTextBg = tooltip.FindById<BitmapTextSceneObject>("MinBetBgText");
            // The tooltip always shows the maxTotalBet of jackpot id 1, written to both the text
            // and its background copy.
            var jackpotObject = JackpotObjects[1].JackpotInfo;
            bitmapText.Text = jackpotObject.maxTotalBet.ToShortenedString(3, "#,0", true);
            bitmapTextBg.Text = jackpotObject.maxTotalBet.ToShortenedString(3, "#,0", true);
            
            // The tooltip is shown only when the flag goes false→true. The cases false→false and
            // true→false hide it, and true→true leaves it as it is.
            if (!wasTooltipEnabled && _isToolTipEnabled)
            {
                ShowTooltip(true);
            }
            else if(!wasTooltipEnabled || !_isToolTipEnabled)
            {
                ShowTooltip(false);
            }
        }

        /// <summary>
        /// Repaints the reels currently stopped on screen. Each non-null cell whose icon id is in
        /// Params.BonusIcons is set to newBonusType; other icons and empty cells are untouched.
        /// </summary>
        private void ChangeInitialReels(int newBonusType)
        {
            for (var reelIndex = 0; reelIndex < Params.Reels; reelIndex++)
            {
                for (var lineIndex = 0; lineIndex < Params.Lines; lineIndex++)
                {
                    var entity = GameEnvironment.ReelEngine.GetStopedEntity(reelIndex, lineIndex);
                    if (entity != null)
                    {
                        // This is the index of the DrawableIndex component, through which each
                        // reel entity stores its icon id.
                        var index = GameEnvironment.ReelEngine.EntitiesEngine.GetComponentIndex(ReelsEngine.Components.ComponentNames.DrawableIndex);
                        int iconId = entity.Get<int>(index);
                        if (Params.BonusIcons.Contains(iconId))
                        {
                            iconId = newBonusType;
                            entity.Set(index, iconId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The enumerator will substitute newIconId for template icon 2, and newIconId moves to the
        /// front of Params.BonusIcons. For example, [2,3,4] with 4 becomes [4,2,3]. An absent id is
        /// simply inserted, which makes the list longer.
        /// </summary>
        private void ChangeBonusIcon(int newIconId)
        {
            ((RubyGoldIconEnumerator) GameEnvironment.IconEnumerator).CurrentBonusIcon = newIconId;
            Params.BonusIcons.Remove(newIconId);
            Params.BonusIcons.Insert(0, newIconId);
        }

        protected override void JackpotInitialize(SpinResponseEx curResponse)
        {
            base.JackpotInitialize(curResponse);
            // The maps are built only from the first response that carries VDS features; later
            // responses do not rebuild them.
            if (curResponse.VdsFeatures != null && _bonusIconsBets == null)
            {
                InitializeBonusIconsBets(curResponse.VdsFeatures);
            }
            // The current bet is applied at once so the icon, jackpot states and tooltip match the
            // restored bet.
            OnBetChanged(_betManager.CurrentBet);
        }

        private void InitializeBonusIconsBets(Dictionary<string, object> vdsParams)
        {
            _bonusIconsBets = new Dictionary<int, double>();
            _jackpotBetsMultipliers = new Dictionary<int, double>();
            // A missing enabledReelGroupFeature key makes the dictionary indexer throw
            // KeyNotFoundException.
            var parsedParams = JsonConvert.DeserializeObject<RubyGoldVdsParamsDto>(vdsParams["enabledReelGroupFeature"].ToString());
            foreach (var record in parsedParams.records)
            {
                // Keys are reelGroupId + 2. A duplicate reelGroupId in records makes Add throw
                // ArgumentException.
                _bonusIconsBets.Add(record.reelGroupId + DefaultBonusIcon, record.enabledTotalBet);
                _jackpotBetsMultipliers.Add(record.reelGroupId + DefaultBonusIcon, record.anteMultiplier);
            }
        }

        protected override SceneObject CreateJackpotWelcomePopupSceneObject()
        {
            // The popup resource is chosen by the screen's aspect ratio string.
            var popup = ResourceHierarchyHolder.Map["common/popups"].Load<SceneObject>($"sceneBetLevelPopup{ScreenController.ScreenRatio.AsAspectString()}.object");
            popup.Initialize();
            return popup;
        }

        /// <summary>
        /// Fills three buttons, from BronzeBtn (lowest tier) to GoldBtn (highest), each with a bet
        /// to jump to. It works from the highest tier down and takes bets out of availableBets as
        /// they are assigned.
        /// </summary>
        protected override async Task ShowJackpotWelcomePopup()
        {
            var popupContext = CreateJackpotWelcomePopupSceneObject();
            var popup = new PopupContractPreventClose<Unit>(popupContext);
            var btnIds = new[]
            {
                "BronzeBtn", "SilverBtn", "GoldBtn"
            };
            List<Bet> availableBets = this._betManager.GetAvailableBets().ToList();
            try
            {
                // Thresholds are sorted ascending as total bets, so index 0 is the lowest tier and
                // pairs with BronzeBtn.
                var minBets = _bonusIconsBets.Values.ToList();
                minBets.Sort();
                for (var i = minBets.Count - 1; i >= 0; i--)
                {
                    // This converts the total-bet threshold to a per-line value. For example, 500
                    // with MaxLines 25 gives 20.
                    var minBet = minBets[i] / _betManager.MaxLines;
                    List<Bet> copy = availableBets.FindAll(bet => bet.Value >= minBet);
                    // The highest tier takes the first qualifying bet; lower tiers take the last
                    // one left. For bets [10,20,40,80,160] and per-line thresholds 20 and 80, i=1
                    // picks 80 and removes two bets, leaving [10,20,40], and then i=0 picks 40.
                    Bet minmaxBet = i == minBets.Count - 1 ? copy.First() : copy.Last();
                    // The copy gives each click closure its own tier, because a for-loop variable
                    // is shared across iterations.
                    var index = i;
                    InitJackpotBtnAction(popupContext, btnIds[index], minmaxBet.Value * _betManager.MaxLines, () =>
                    {
                        _betManager.SetBet(minmaxBet.Id, true);
                        // The clicked tier's icon is index + 2, and the reels on screen are
                        // repainted with it before the popup closes.
                        ChangeInitialReels(index + DefaultBonusIcon);
                        popup.DoClose(Unit.Nothing);
                    });
                    // This drops copy.Count entries from the end of the list, so lower tiers only
                    // see the bets that remain.
                    var removeStartIndex = availableBets.Count - copy.Count;
                    availableBets.RemoveRange(removeStartIndex, copy.Count);
                }
            }
            catch
            {
                // Any failure while preparing the buttons ends here and nothing is shown. Causes
                // include a null tier map, no bet at or above a threshold (First/Last throw on an
                // empty list), or more than three tiers overrunning btnIds.
                popupContext.Dispose();
                return;
            }

            // The fade-out waits for the popup's bet_level_hide animation.
            await this.ShowPopupOnGameViewContext(popup, StopToken, new SF.Common.UI.ViewContext.GenericShowingBehaviorWithFadeOutTask
            {
                FadeOutTask = () => popupContext.WaitForAnimationComplete("bet_level_hide", StopToken)
            });
            popup.Dispose();
        }

        private void InitJackpotBtnAction(SceneObject popup, string btnId, double maxBet, System.Action action)
        {
            var btn = popup.FindById<Evtero.Scene.V2.Widgets.Button>(btnId);
            btn.Clicked += action;
            // The label shows the total bet, which is the per-line value multiplied by MaxLines.
            btn.FindById<BitmapTextSceneObject>("BetText").Text = maxBet.ToCommaSeparatedString();
        }

        /// <summary>
        /// Posts enable_{iconCount} to JackpotPrizes and st_1 to Banner for the jackpot with this
        /// id. It also detaches the tooltip tap handler that ShowTooltip adds.
        /// </summary>
        private void EnableJackpot(int jackpotIndex)
        {
            var jackpotInfo = JackpotObjects[jackpotIndex].JackpotInfo;
            var jackpotObject = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);
            var banner = GameEnvironment.RootScene.FindById<SceneObject>("Banner");
            jackpotObject.PostStateMachineEvent(string.Format(JackpotEnable, jackpotInfo.iconCount));
            banner.PostStateMachineEvent("st_1");
            jackpotObject.FindById<SceneObject>("ToolTip").TouchEvent -= OnTooltipClicked;
        }

        /// <summary>
        /// This mirrors EnableJackpot with disable_{iconCount} and st_0, but leaves the tooltip
        /// handler attached.
        /// </summary>
        private void DisableJackpot(int jackpotIndex)
        {
            var jackpotInfo = JackpotObjects[jackpotIndex].JackpotInfo;
            var jackpotObject = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName);
            var banner = GameEnvironment.RootScene.FindById<SceneObject>("Banner");
            jackpotObject.PostStateMachineEvent(string.Format(JackpotDisable, jackpotInfo.iconCount));
            banner.PostStateMachineEvent("st_0");
        }

        protected override string JackpotWinPopupHideAnimation => "disappearance";

        protected override SceneObject CreateJackpotWinPopupSceneObject()
        {
            var popup = ResourceHierarchyHolder.Map["common/popups"].Load<SceneObject>($"sceneProgressiveWinPopup{ScreenController.ScreenRatio.AsAspectString()}.object");
            popup.Initialize();
            // Jackpot id 1 selects the minor mode and any other id except -1 selects major. The
            // field starts at 0, so major is chosen before ShowJackpotPopupFromBonus sets an id.
            if (_jackpotId != -1)
            {
                var modes = popup.FindById<SceneObject>("Modes");
                // The predicate skips the outer Modes object, so the event goes to another object
                // that has the same id.
                modes.FindAllById<SceneObject>("Modes").First(item => item != modes).PostStateMachineEvent(_jackpotId == 1 ? "minor" : "major");
            }

            _jackpotWinPopup = popup;
            return popup;
        }

        /// <summary>
        /// _jackpotId is stored first because CreateJackpotWinPopupSceneObject picks the popup mode
        /// from it. This jackpot's prize is then reset to 0 and its display refreshed before the
        /// win popup shows the bonus win.
        /// </summary>
        public Task ShowJackpotPopupFromBonus(double bonusWin, int jackpotId)
        {
            _jackpotId = jackpotId;
            _bonusWin = bonusWin;
            var jackpotObject = JackpotObjects[jackpotId];
            jackpotObject.JackpotInfo.prize = 0;
            jackpotObject.UpdateJackpotInfo(jackpotObject.JackpotInfo, true);
            return ShowJackpotWinPopup(0, _bonusWin);
        }

        /// <summary>
        /// Showing attaches OnTooltipClicked each time it runs. Hiding posts its event
        /// asynchronously without awaiting and leaves the handler attached.
        /// </summary>
        private void ShowTooltip(bool isShow)
        {
            var tooltip = GameEnvironment.RootScene.FindById<SceneObject>(JackpotPrizesFieldsName)
                .FindById<SceneObject>("ToolTip");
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
        /// Only tap events re-post show_tooltip; other touch events are ignored.
        /// </summary>
        private void OnTooltipClicked(SceneObject tooltip, Evtero.Events.AbstractTouchEvent abstractTouchEvent)
        {
            var args = abstractTouchEvent as Evtero.Events.TapEvent;
            if (args != null)
            {
                tooltip.PostStateMachineEvent("show_tooltip");
            }
        }
    }
    
    /// <summary>
    /// One tier record from the enabledReelGroupFeature JSON. The property names match its keys.
    /// </summary>
    internal class BonusBetInfo
    {
        [Evtero.Json.JsonMember("reelGroupId")]
        public int reelGroupId { get; set; }

        [Evtero.Json.JsonMember("enabledTotalBet")]
        public double enabledTotalBet { get; set; }

        [Evtero.Json.JsonMember("anteMultiplier")]
        public double anteMultiplier { get; set; }
    }

    /// <summary>
    /// This is the root object of the enabledReelGroupFeature JSON. Callers let the last reached
    /// record win, so record order affects their results.
    /// </summary>
    internal class RubyGoldVdsParamsDto
    {
        [Evtero.Json.JsonMember("records")]
        public BonusBetInfo[] records { get; set; }
    }
}
