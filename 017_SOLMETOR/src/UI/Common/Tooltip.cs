/*
 * Drives a tooltip scene control: it finds named child nodes of a loaded scene, exposes them
 * through accessors and a string-keyed data model, and offers one method per state-machine event
 * those nodes accept. Its own logic is the right-hand promotion label. SetPromotions installs an
 * ordered list of promotion states, which is hidden when empty, shown statically with one entry,
 * and otherwise rotated through two label slots by a one-shot timer that rearms itself after each
 * animated switch. Touching a max-bet promotion opens a timed max-bet panel that pauses the
 * rotation, and EnableMaxBetKick and DisableMaxBetKick swap that promotion's state in place.
 * InitializeComponents must run before the rotation or state methods are used, since every
 * scene-node field and DataModel are set there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.Utils;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using SOLMETOR.Resources.Core;
using Evtero;

namespace UI.Common
{
    /// <summary>
    /// UI control tied to a scene resource: the attribute names the scene file and a construction
    /// mode, and the class wraps the nodes of that scene.
    /// </summary>
    [SF.Common.UI.SceneResourceAttribute("UI/Common/sceneTooltip@.object", SF.Common.UI.ScreenConstructor.SYNCHRONOUS)]
    public class Tooltip : SF.Common.UI.UIControl
    {
        /// <summary>
        /// Keeps the tooltip's text values in the base Model under brace-wrapped keys, one string
        /// property per key. TrsPanelVisibility is the exception: it is never stored and acts on a
        /// scene node.
        /// </summary>
        public class TooltipModel : SOLMETOR.Resources.Core.Model
        {
            /// <summary>
            /// Each key is its property name wrapped in braces. The getters and setters below pass
            /// it to the base Model's Get and Set, so changing a key changes where the value is
            /// filed while the property name stays the same.
            /// </summary>
            private static readonly string LevelBonusLabelKey = "{LevelBonusLabel}";
            private static readonly string MultiplierKey = "{Multiplier}";
            private static readonly string NextRewardKey = "{NextReward}";
            private static readonly string MaxBetKey = "{MaxBet}";
            private static readonly string LevelEndCharKey = "{LevelEndChar}";
            private static readonly string ExperienceKey = "{Experience}";
            private static readonly string ExperienceToLevelKey = "{ExperienceToLevel}";
            private static readonly string ExperienceDeltaKey = "{ExperienceDelta}";
            private static readonly string LabelInfoLine0Key = "{LabelInfoLine0}";
            private static readonly string LabelInfoLine1Key = "{LabelInfoLine1}";
            private static readonly string LabelInfoLine2Key = "{LabelInfoLine2}";
            private static readonly string LabelInfoLine3Key = "{LabelInfoLine3}";
            private static readonly string LabelInfoLine4Key = "{LabelInfoLine4}";
            private static readonly string LabelInfoLine5Key = "{LabelInfoLine5}";
            private static readonly string NameKey = "{Name}";
            private static readonly string SeedKey = "{Seed}";
            private static readonly string PercentKey = "{Percent}";
            private static readonly string PriceKey = "{Price}";
            private static readonly string CoinsKey = "{Coins}";
            private static readonly string WasCoinsKey = "{WasCoins}";

            /// <summary>
            /// Kept so TrsPanelVisibility can reach InfoTrs; the same object is also handed to the
            /// base constructor.
            /// </summary>
            private readonly Tooltip _tooltip;

            public TooltipModel(Tooltip sceneObject) : base(sceneObject)
            {
                _tooltip = sceneObject;
            }

            /// <summary>
            /// Shows or hides the TRS info panel of the tooltip.
            /// </summary>
            public bool TrsPanelVisibility
            {
                // Reads and writes the Visible flag of the InfoTrs node directly, so
                // InitializeComponents must already have resolved that node. That holds because
                // DataModel is created there after the lookups.
                get { return _tooltip.InfoTrs.Visible; }
                set { _tooltip.InfoTrs.Visible = value; }
            }

            
            /// <summary>
            /// Each string property from here on is a plain pass-through to Get and Set with its
            /// matching key; none of them validates, converts or caches the value.
            /// </summary>
            public string LevelBonusLabel
            {
                get
                {
                    return Get(LevelBonusLabelKey);
                }
                set
                {
                    Set(LevelBonusLabelKey, value);
                }
            }
            public string Multiplier
            {
                get
                {
                    return Get(MultiplierKey);
                }
                set
                {
                    Set(MultiplierKey, value);
                }
            }
            public string NextReward
            {
                get
                {
                    return Get(NextRewardKey);
                }
                set
                {
                    Set(NextRewardKey, value);
                }
            }
            public string MaxBet
            {
                get
                {
                    return Get(MaxBetKey);
                }
                set
                {
                    Set(MaxBetKey, value);
                }
            }
            public string LevelEndChar
            {
                get
                {
                    return Get(LevelEndCharKey);
                }
                set
                {
                    Set(LevelEndCharKey, value);
                }
            }
            /// <summary>
            /// Experience, ExperienceToLevel and ExperienceDelta are separate stored strings;
            /// nothing here computes one from the others.
            /// </summary>
            public string Experience
            {
                get
                {
                    return Get(ExperienceKey);
                }
                set
                {
                    Set(ExperienceKey, value);
                }
            }
            public string ExperienceToLevel
            {
                get
                {
                    return Get(ExperienceToLevelKey);
                }
                set
                {
                    Set(ExperienceToLevelKey, value);
                }
            }
            public string ExperienceDelta
            {
                get
                {
                    return Get(ExperienceDeltaKey);
                }
                set
                {
                    Set(ExperienceDeltaKey, value);
                }
            }
            /// <summary>
            /// Six numbered info-line values, LabelInfoLine0 to LabelInfoLine5, each under its own
            /// key. They go through the model only; the Line0Text to Line5Text nodes found in
            /// InitializeComponents are not written by these properties.
            /// </summary>
            public string LabelInfoLine0
            {
                get
                {
                    return Get(LabelInfoLine0Key);
                }
                set
                {
                    Set(LabelInfoLine0Key, value);
                }
            }
            public string LabelInfoLine1
            {
                get
                {
                    return Get(LabelInfoLine1Key);
                }
                set
                {
                    Set(LabelInfoLine1Key, value);
                }
            }
            public string LabelInfoLine2
            {
                get
                {
                    return Get(LabelInfoLine2Key);
                }
                set
                {
                    Set(LabelInfoLine2Key, value);
                }
            }
            public string LabelInfoLine3
            {
                get
                {
                    return Get(LabelInfoLine3Key);
                }
                set
                {
                    Set(LabelInfoLine3Key, value);
                }
            }
            public string LabelInfoLine4
            {
                get
                {
                    return Get(LabelInfoLine4Key);
                }
                set
                {
                    Set(LabelInfoLine4Key, value);
                }
            }
            public string LabelInfoLine5
            {
                get
                {
                    return Get(LabelInfoLine5Key);
                }
                set
                {
                    Set(LabelInfoLine5Key, value);
                }
            }
            public string Name
            {
                get
                {
                    return Get(NameKey);
                }
                set
                {
                    Set(NameKey, value);
                }
            }
            public string Seed
            {
                get
                {
                    return Get(SeedKey);
                }
                set
                {
                    Set(SeedKey, value);
                }
            }
            /// <summary>
            /// Percent, Price, Coins and WasCoins are stored as text, so any number formatting is
            /// up to whoever sets them.
            /// </summary>
            public string Percent
            {
                get
                {
                    return Get(PercentKey);
                }
                set
                {
                    Set(PercentKey, value);
                }
            }
            public string Price
            {
                get
                {
                    return Get(PriceKey);
                }
                set
                {
                    Set(PriceKey, value);
                }
            }
            public string Coins
            {
                get
                {
                    return Get(CoinsKey);
                }
                set
                {
                    Set(CoinsKey, value);
                }
            }
            public string WasCoins
            {
                get
                {
                    return Get(WasCoinsKey);
                }
                set
                {
                    Set(WasCoinsKey, value);
                }
            }
        }

        /// <summary>
        /// Scene nodes resolved once in InitializeComponents; each stays null until then. The
        /// nesting of the lookups there mirrors the scene tree.
        /// </summary>
        private SceneObject _modes;
        private SceneObject _rightLabelContainer;
        private SceneObject _leftLabel;
        private SceneObject _infoContainer;
        private SceneObject _leftLabelInfo;
        private SceneObject _infoTrs;
        private SceneObject _piggyContainer;
        private SceneObject _bYNTtooltip;
        private SceneObject _rightLabel;
        private SceneObject _maxBet;
        private SceneObject _label0;
        private SceneObject _label1;
        private SceneObject _info;
        private BitmapTextSceneObject _line0Text;
        private BitmapTextSceneObject _line1Text;
        private BitmapTextSceneObject _line2Text;
        private BitmapTextSceneObject _line3Text;
        private BitmapTextSceneObject _line4Text;
        private BitmapTextSceneObject _line5Text;
        private SceneObject _tRSMode;
        private SceneObject _tooltips;
        private Evtero.Scene.V2.Widgets.Button _piggySaleBtn;
        /// <summary>
        /// Assigned by the owner of this control and invoked from the PiggySaleBtn Clicked handler
        /// set in InitializeComponents. OkCommand and BreakCommand work the same way for their
        /// buttons.
        /// </summary>
        public Action PiggysaleCommand;
        private Evtero.Scene.V2.Widgets.Button _okBtn;
        public Action OkCommand;
        private TtfTextSceneObject _infoTrsUserNameTxt;
        private TtfTextSceneObject _bYNTtooltipUserNameTxt;
        private SceneObject _rightLabelLabel0;
        private SceneObject _rightLabelLabel1;
        private BitmapTextSceneObject _infoXpPointsText;
        private BitmapTextSceneObject _infoXpPointsNextLevelText;
        private BitmapTextSceneObject _infoXpText;
        private BitmapTextSceneObject _infoDeltaXpText;
        private BitmapTextSceneObject _nextRewardText;
        private BitmapTextSceneObject _maxBetText;
        private SceneObject _multiplierXpTextContainer;
        private SceneObject _multiplierTextContainer;
        private BitmapTextSceneObject _levelEndCharText;
        private SceneObject _vipLabel;
        private SceneObject _boostedLabel;
        private SceneObject _piggyUnlockLevel;
        private SceneObject _piggyMaintenance;
        private Evtero.Scene.V2.Widgets.Button _breakBtn;
        public Action BreakCommand;
        private SceneObject _note;
        private SceneObject _label;
        private SceneObject _piggyFull;
        private NinePatchSceneObject _btnBg;
        private BitmapTextSceneObject _label0MultiplierText;
        private BitmapTextSceneObject _label1MultiplierText;
        private BitmapTextSceneObject _multiplierXpText;
        private BitmapTextSceneObject _multiplierXpTextContainerLevelEndCharText;
        private SceneObject _hammer;
        private BitmapTextSceneObject _percentText;
        private SceneObject _labelBg;
        private BitmapTextSceneObject _pricePiggyText;
        private BitmapTextSceneObject _coinsPiggyText;
        private BitmapTextSceneObject _wasCoinsPiggyText;
        private BitmapTextSceneObject _label0DoubleText;
        private BitmapTextSceneObject _label1DoubleText;
        private BitmapTextSceneObject _label0LevelBonusLabelText;
        private BitmapTextSceneObject _label1LevelBonusLabelText;
        private BitmapTextSceneObject _multiplierTextContainerMultiplierText;
        private BitmapTextSceneObject _labelMultiplierText;

        /// <summary>
        /// Created at the end of InitializeComponents and null before then.
        /// </summary>
        public TooltipModel DataModel;

        
        /// <summary>
        /// Read-only accessors for nodes that callers drive directly. Several names differ from the
        /// node ids they return: LeftTooltip returns the LeftLabelInfo node, and
        /// PiggyContainerTooltips returns the Tooltips node.
        /// </summary>
        public SceneObject BYNTtooltip
        {
            get
            {
                return _bYNTtooltip;
            }
        }
        public SceneObject PiggyContainerTooltips
        {
            get
            {
                return _tooltips;
            }
        }
        public Evtero.Scene.V2.Widgets.Button SalesButton
        {
            get
            {
                return _piggySaleBtn;
            }
        }
        public Evtero.Scene.V2.Widgets.Button BreakButton
        {
            get
            {
                return _breakBtn;
            }
        }
        public SceneObject InfoTrs
        {
            get
            {
                return _infoTrs;
            }
        }
        public SceneObject TrsMode
        {
            get
            {
                return _tRSMode;
            }
        }
        public SceneObject BoostedLabel
        {
            get
            {
                return _boostedLabel;
            }
        }
        public SceneObject LeftLabel
        {
            get
            {
                return _leftLabel;
            }
        }
        public SceneObject LeftTooltip
        {
            get
            {
                return _leftLabelInfo;
            }
        }
        public SceneObject RightLabel
        {
            get
            {
                return _rightLabel;
            }
        }
        /// <summary>
        /// Only the DoubleText inside slot 0 is exposed; the one in slot 1 is filled only by
        /// SwitchLabelsWithAnimation.
        /// </summary>
        public BitmapTextSceneObject DoubleText
        {
            get
            {
                return _label0DoubleText;
            }
        }
        /// <summary>
        /// RightLabel0 and RightLabel1 are the two rotation slots. Slot 0 holds the promotion on
        /// show, and slot 1 holds the one animating in.
        /// </summary>
        public SceneObject RightLabel0
        {
            get
            {
                return _rightLabelLabel0;
            }
        }
        public SceneObject RightLabel1
        {
            get
            {
                return _rightLabelLabel1;
            }
        }
        /// <summary>
        /// Event names for the right label slots, looked up by casting a TooltipRightLabelState to
        /// int. Each state's numeric value must therefore equal its position here, and a value
        /// outside 0 to 5 throws IndexOutOfRangeException.
        /// </summary>
        private static readonly string[] RightLabelStateNames =
            {
                "double_xp",
                "level_buzz",
                "level_buzz_long",
                "max_bet",
                "max_bet_dis",
                "reward"
            };

        /// <summary>
        /// Ordered list the rotation walks through. It is always a private copy, never the caller's
        /// list, and never null.
        /// </summary>
        private List<TooltipRightLabelState> _promotions = new List<TooltipRightLabelState>();

        /// <summary>
        /// Index of the promotion on show. It can outlive a list replacement, so readers either
        /// bounds-check it or wrap it with modulo.
        /// </summary>
        private int _currentPromoId = 0;
        /// <summary>
        /// Rotation timer. At most one is live, since UpdatePromotionTimer stops the previous one
        /// before creating another.
        /// </summary>
        private GameTimer _promotionTimer = null;
        /// <summary>
        /// Request to open the max-bet panel the next time a max-bet promotion becomes current;
        /// cleared as soon as it is honored.
        /// </summary>
        private bool _showTooltipOnNextMaxBetKick = false;
        /// <summary>
        /// Lifetime of the max-bet panel after a touch, passed straight to GameTimer.
        /// </summary>
        private const float MaxBetKickTooltipTime = 3000;
        /// <summary>
        /// Non-null only while the max-bet panel is open; the Elapsed handler and
        /// ShowAnimatedPromotions reset it to null.
        /// </summary>
        private GameTimer _maxBetKickTimer = null;
        /// <summary>
        /// Delay between rotation steps, passed straight to GameTimer.
        /// </summary>
        private const float ShowAnimatedPromotionTime = 3000;

        /// <summary>
        /// Source of the double-XP label text. While it is null, UpdateDoubleXpTooltip leaves the
        /// text unchanged.
        /// </summary>
        private MultiplyXpData _multiplyXpData;

        /// <summary>
        /// Maps a state to its event name through RightLabelStateNames; see that array for the
        /// ordering rule.
        /// </summary>
        private string RightLabelStateNameByState(TooltipRightLabelState state)
        {
            return RightLabelStateNames[(int)state];
        }

        /// <summary>
        /// Replaces the promotion list and picks a display mode by its size. A lone LevelBuzz, or
        /// exactly two entries that are MaxBetKick or LevelBuzz, is expanded: the first LevelBuzz
        /// is removed and LevelBuzzLong and Reward are appended. For example, [LevelBuzz] becomes
        /// [LevelBuzzLong, Reward] and so rotates, while [MaxBetKick, LevelBuzz] becomes
        /// [MaxBetKick, LevelBuzzLong, Reward].
        /// </summary>
        private void SetPromotionsInternal(List<TooltipRightLabelState> promotions)
        {
            // ToList copies the input so later edits by the caller cannot change the rotation;
            // null becomes an empty list and so hides the label.
            _promotions = promotions != null ? promotions.ToList() : new List<TooltipRightLabelState>();

            if ((_promotions.Count == 1 && _promotions[0] == TooltipRightLabelState.LevelBuzz)
                || _promotions.Count(p => p == TooltipRightLabelState.MaxBetKick || p == TooltipRightLabelState.LevelBuzz) == 2)
            {
                // Remove drops only the first LevelBuzz and does nothing when the match came from
                // two MaxBetKick entries; the two appended states are added either way.
                _promotions.Remove(TooltipRightLabelState.LevelBuzz);
                _promotions.Add(TooltipRightLabelState.LevelBuzzLong);
                _promotions.Add(TooltipRightLabelState.Reward);
            }

            // Zero entries hide the label, one shows it statically, and two or more rotate.
            if (_promotions.Count == 0)
            {
                HidePromotions();
            }
            else if (_promotions.Count == 1)
            {
                ShowOnePromotion();
            }
            else
            {
                ShowAnimatedPromotions();
            }
        }

        /// <summary>
        /// The touch handler is detached and the rotation timer stopped first, because the display
        /// paths reattach the handler and rearm the timer for the new list. Without this, a second
        /// call would stack a duplicate subscription, and a timer left from the previous list would
        /// still fire ShowAnimatedPromotions.
        /// </summary>
        public void SetPromotions(List<TooltipRightLabelState> promotions)
        {
            RightLabel.TouchEvent -= Tooltip_Touch;
            _promotionTimer?.Stop();

            SetPromotionsInternal(promotions);
        }

        /// <summary>
        /// Leaves _currentPromoId and both timers as they are; SetPromotions has already stopped
        /// the rotation timer.
        /// </summary>
        private void HidePromotions()
        {
            RightLabel.IsTouchable = false;
            RightLabel.PostStateMachineEvent("static");
            RightLabel0.PostStateMachineEvent("hide");
        }

        /// <summary>
        /// Applies side effects for the promotion at _currentPromoId. A max-bet one, enabled or
        /// disabled, gets the touch handler and honors a pending ShowTooltipOnNextMaxBetKick
        /// request; double XP refreshes slot 0's text. Every caller detaches the handler
        /// beforehand, so this attach does not stack.
        /// </summary>
        private void UpdateRightLabelState()
        {
            if (IsMaxBetKickPromotion())
            {
                RightLabel.TouchEvent += Tooltip_Touch;

                ShowTooltipOnNextMaxBetKickInternal();
            }
            else if(IsDoubleXpPromotion())
            {
                UpdateDoubleXpTooltip(_label0DoubleText);
            }
        }

        /// <summary>
        /// Shows the single promotion in slot 0 with no animation and no rotation timer, always
        /// starting from index 0.
        /// </summary>
        private void ShowOnePromotion()
        {
            // Touch is enabled for the whole label here, while the handler itself is attached only
            // for max-bet states by UpdateRightLabelState.
            RightLabel.IsTouchable = true;

            _currentPromoId = 0;
            if (_promotions.Count < 1)
            {
                return;
            }

            // The same hide-then-state pair used wherever a slot is set, after the container is
            // put back to static.
            RightLabel.PostStateMachineEvent("static");
            RightLabel0.PostStateMachineEvent("hide");
            RightLabel0.PostStateMachineEvent(RightLabelStateNameByState(_promotions[_currentPromoId]));

            UpdateRightLabelState();
        }
        /// <summary>
        /// One rotation step, run first by SetPromotionsInternal and afterwards by the rotation
        /// timer. Being async void, it gives its caller nothing to await: the caller continues once
        /// the animation starts.
        /// </summary>
        private async void ShowAnimatedPromotions()
        {
            RightLabel.IsTouchable = true;
            //If the max bet tooltip is visible, stop the timer and hide it immediately
            if (_maxBetKickTimer != null)
            {
                _maxBetKickTimer.Stop();
                Modes_RightLabelContainer_MaxBet_Disappearance();
                _maxBetKickTimer = null;
            }
            if (_promotions.Count < 1)
            {
                return;
            }

            // Wraps a stale index. With 2 promotions and _currentPromoId 3, current becomes 1 and
            // next becomes 0. With 1 promotion, both are 0, so the state animates into itself.
            _currentPromoId = _currentPromoId % _promotions.Count;
            var nextPromoId = (_currentPromoId + 1) % _promotions.Count;

            // Detached before the switch because SwitchLabelsWithAnimation attaches it when the
            // incoming state is a max-bet one.
            RightLabel.TouchEvent -= Tooltip_Touch;

            // ConfigureAwait(true) resumes on the captured context. During the await,
            // SetPromotions may replace _promotions, so everything below rereads the current list.
            await SwitchLabelsWithAnimation(
                RightLabelStateNameByState(_promotions[_currentPromoId]), 
                RightLabelStateNameByState(_promotions[nextPromoId]))
                .ConfigureAwait(true);

            // needed to handle promotions.Clear()
            RightLabel.TouchEvent -= Tooltip_Touch;

            // Stops when a list installed during the await is too short for nextPromoId, for
            // example an empty one. That list's own display path has already run synchronously
            // inside SetPromotions.
            if (_promotions.Count <= nextPromoId)
            {
                return;
            }
            _currentPromoId = nextPromoId;

            UpdateRightLabelState();

            // Slot 0 takes the state that slot 1 animated in, and the container returns to static,
            // so the next step again animates out of slot 0.
            RightLabel0.PostStateMachineEvent("hide");
            RightLabel0.PostStateMachineEvent(RightLabelStateNameByState(_promotions[nextPromoId]));
            RightLabel.PostStateMachineEvent("static");

            // Rearms the timer, which calls this method again; that forms the rotation loop.
            UpdatePromotionTimer();
        }



        /// <summary>
        /// Touch handler for a max-bet promotion, also called with nulls by
        /// ShowTooltipOnNextMaxBetKickInternal; it ignores both arguments. Opening the panel pauses
        /// rotation by stopping its timer. When the panel timer fires, the panel closes and
        /// rotation resumes through UpdatePromotionTimer, which starts nothing when the list has
        /// one entry.
        /// </summary>
        private void Tooltip_Touch(SceneObject so, AbstractTouchEvent abstractTouchEvent)
        {
            Modes_RightLabelContainer_MaxBet_Appearance();

            //Show the tooltip for 3 seconds and then hide it. If the tooltip is pressed again, the timer is reset.
            if (_promotionTimer != null)
            {
                _promotionTimer.Stop();
            }
            if (_maxBetKickTimer != null)
            {
                _maxBetKickTimer.Stop();
            }

            _maxBetKickTimer = new GameTimer(MaxBetKickTooltipTime, GameTimer.TimerMode.OneShot);
            _maxBetKickTimer.Elapsed += () =>
            {
                Modes_RightLabelContainer_MaxBet_Disappearance();
                // Cleared so ShowAnimatedPromotions can tell that no panel is open.
                _maxBetKickTimer = null;
                UpdatePromotionTimer();
            };
            _maxBetKickTimer.Start();
        }

        /// <summary>
        /// Prepares both slots for the transition: slot 0 shows the outgoing state and slot 1 the
        /// incoming one, then it waits for RightLabel's "anim" animation to complete. States are
        /// compared by event name. Double-XP text is written to slot 1's DoubleText before it
        /// appears, and an incoming max-bet state, enabled or disabled, gets the touch handler
        /// during the switch.
        /// </summary>
        private async Task SwitchLabelsWithAnimation(string promotionFrom, string promotionTo)
        {
            RightLabel0.PostStateMachineEvent("hide");
            RightLabel0.PostStateMachineEvent(promotionFrom);

            RightLabel1.PostStateMachineEvent("hide");
            RightLabel1.PostStateMachineEvent(promotionTo);

            if (promotionTo == RightLabelStateNameByState(TooltipRightLabelState.DoubleXp))
            {
                UpdateDoubleXpTooltip(_label1DoubleText);
            }
            else if (promotionTo == RightLabelStateNameByState(TooltipRightLabelState.MaxBetKick) ||
                     promotionTo == RightLabelStateNameByState(TooltipRightLabelState.MaxBetKickDisabled))
            {
                RightLabel.TouchEvent += Tooltip_Touch;
            }

            await RightLabel.WaitForAnimationComplete("anim");
        }

        /// <summary>
        /// Stops and drops any current rotation timer, then starts a new one only when there are at
        /// least two promotions; with 0 or 1 the label stays put.
        /// </summary>
        private void UpdatePromotionTimer()
        {
            _promotionTimer?.Stop();
            _promotionTimer = null;
            if (_promotions.Count <= 1)
            {
                return;
            }

            // A fresh one-shot timer per step, started after the animation, times each step from
            // the end of the previous switch.
            _promotionTimer = new GameTimer(ShowAnimatedPromotionTime, GameTimer.TimerMode.OneShot);
            _promotionTimer.Elapsed += ShowAnimatedPromotions;
            _promotionTimer.Start();
        }

        /// <summary>
        /// Bounds check first, because _currentPromoId can point past a shorter list. Both the
        /// enabled and the disabled max-bet state count.
        /// </summary>
        private bool IsMaxBetKickPromotion()
        {
            return _promotions.Count > _currentPromoId &&
                   (_promotions[_currentPromoId] == TooltipRightLabelState.MaxBetKick || _promotions[_currentPromoId] == TooltipRightLabelState.MaxBetKickDisabled);
        }

        private bool IsDoubleXpPromotion()
        {
            return _promotions.Count > _currentPromoId && _promotions[_currentPromoId] == TooltipRightLabelState.DoubleXp;
        }

        /// <summary>
        /// Only the given text node changes. With no data yet it keeps its existing text, and
        /// SetMultiplyXpData fills slot 0 later.
        /// </summary>
        private void UpdateDoubleXpTooltip(BitmapTextSceneObject textObject)
        {
            if (_multiplyXpData != null)
            {
                textObject.Text = _multiplyXpData.Label;
            }
        }

        /// <summary>
        /// Consumes the pending request once and opens the panel as if the label had been touched.
        /// </summary>
        private void ShowTooltipOnNextMaxBetKickInternal()
        {
            if (_showTooltipOnNextMaxBetKick)
            {
                _showTooltipOnNextMaxBetKick = false;
                Tooltip_Touch(null, null);
            }
        }

        /// <summary>
        /// If a max-bet promotion is current, the panel opens now. Otherwise the flag waits until
        /// UpdateRightLabelState reaches one, in the rotation or in ShowOnePromotion.
        /// </summary>
        public void ShowTooltipOnNextMaxBetKick()
        {
            _showTooltipOnNextMaxBetKick = true;
            if (IsMaxBetKickPromotion())
            {
                ShowTooltipOnNextMaxBetKickInternal();
            }
        }

        /// <summary>
        /// Turns the first disabled max-bet entry back into the enabled state; with no disabled
        /// entry nothing happens. If it is the entry on show, rotation pauses and slot 0 is hidden,
        /// the method waits for slot 0's "max_bet" animation, then rearms the timer. The touch
        /// handler is left as is, since it is attached for both max-bet states.
        /// </summary>
        public async void EnableMaxBetKick()
        {
            var index = _promotions.IndexOf(TooltipRightLabelState.MaxBetKickDisabled);
            if (index >= 0)
            {
                _promotions[index] = TooltipRightLabelState.MaxBetKick;

                if (index == _currentPromoId)
                {
                    // Stopped so a rotation step cannot overwrite slot 0 during the wait.
                    _promotionTimer?.Stop();

                    RightLabel.PostStateMachineEvent("static");
                    RightLabel0.PostStateMachineEvent("hide");
                    await RightLabel0.WaitForAnimationComplete(RightLabelStateNameByState(TooltipRightLabelState.MaxBetKick));
                    UpdatePromotionTimer();
                }
            }
        }

        /// <summary>
        /// Mirror of EnableMaxBetKick for the first enabled entry. Slot 0 plays the
        /// "max_bet_transition_dis" event before settling on the disabled state.
        /// </summary>
        public async void DisableMaxBetKick()
        {
            var index = _promotions.IndexOf(TooltipRightLabelState.MaxBetKick);
            if (index >= 0)
            {
                _promotions[index] = TooltipRightLabelState.MaxBetKickDisabled;

                if (index == _currentPromoId)
                {
                    _promotionTimer?.Stop();

                    RightLabel.PostStateMachineEvent("static");
                    RightLabel0.PostStateMachineEvent("hide");
                    // Awaited so the transition finishes before the final state is chosen.
                    await RightLabel0.PostStateMachineEventAsync("max_bet_transition_dis");

                    // Re-checked after the await. If any MaxBetKick entry is present again, for
                    // example one restored by EnableMaxBetKick during the transition, the disabled
                    // state is not posted and the timer is not rearmed here.
                    index = _promotions.IndexOf(TooltipRightLabelState.MaxBetKick);
                    if (index == -1)
                    {
                        RightLabel0.PostStateMachineEvent(RightLabelStateNameByState(TooltipRightLabelState.MaxBetKickDisabled));
                        UpdatePromotionTimer();
                    }
                }
            }
        }

        /// <summary>
        /// Stores the data and refreshes slot 0 at once; slot 1 reads it when double XP next
        /// animates in.
        /// </summary>
        public void SetMultiplyXpData(MultiplyXpData multiplyXpData)
        {
            _multiplyXpData = multiplyXpData;
            UpdateDoubleXpTooltip(_label0DoubleText);
        }
        /// <summary>
        /// Does no lookups; the scene-node fields stay null until InitializeComponents runs.
        /// </summary>
        public Tooltip(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }
        /// <summary>
        /// Resolves every child node by id, each search starting from a parent found earlier, so
        /// parents must stay before their children. Several ids repeat under different parents,
        /// such as Label0, UserNameTxt, MultiplierText and DoubleText. They are told apart only by
        /// which parent is searched.
        /// </summary>
        protected override void InitializeComponents()
        {
            _modes = _sceneObject.FindById<SceneObject>("Modes");
            _rightLabelContainer = _modes.FindById<SceneObject>("RightLabelContainer");
            _leftLabel = _modes.FindById<SceneObject>("LeftLabel");
            _infoContainer = _modes.FindById<SceneObject>("InfoContainer");
            _leftLabelInfo = _modes.FindById<SceneObject>("LeftLabelInfo");
            _infoTrs = _modes.FindById<SceneObject>("InfoTrs");
            _piggyContainer = _modes.FindById<SceneObject>("PiggyContainer");
            _bYNTtooltip = _modes.FindById<SceneObject>("BYNTtooltip");
            _rightLabel = _rightLabelContainer.FindById<SceneObject>("RightLabel");
            _maxBet = _rightLabelContainer.FindById<SceneObject>("MaxBet");
            _label0 = _leftLabel.FindById<SceneObject>("Label0");
            _label1 = _leftLabel.FindById<SceneObject>("Label1");
            _info = _infoContainer.FindById<SceneObject>("Info");
            _line0Text = _leftLabelInfo.FindById<BitmapTextSceneObject>("Line0Text");
            _line1Text = _leftLabelInfo.FindById<BitmapTextSceneObject>("Line1Text");
            _line2Text = _leftLabelInfo.FindById<BitmapTextSceneObject>("Line2Text");
            _line3Text = _leftLabelInfo.FindById<BitmapTextSceneObject>("Line3Text");
            _line4Text = _leftLabelInfo.FindById<BitmapTextSceneObject>("Line4Text");
            _line5Text = _leftLabelInfo.FindById<BitmapTextSceneObject>("Line5Text");
            _tRSMode = _infoTrs.FindById<SceneObject>("TRSMode");
            _tooltips = _piggyContainer.FindById<SceneObject>("Tooltips");
            _piggySaleBtn = _piggyContainer.FindById<Evtero.Scene.V2.Widgets.Button>("PiggySaleBtn");
            // The callback is read at click time, not captured, so one assigned or replaced later
            // still runs, and a null one makes the click do nothing.
            _piggySaleBtn.Clicked += () =>
            {
                if(PiggysaleCommand != null)
                {
                    PiggysaleCommand();
                }
            };
            _okBtn = _bYNTtooltip.FindById<Evtero.Scene.V2.Widgets.Button>("OkBtn");
            _okBtn.Clicked += () =>
            {
                if(OkCommand != null)
                {
                    OkCommand();
                }
            };
            _infoTrsUserNameTxt = _infoTrs.FindById<TtfTextSceneObject>("UserNameTxt");
            _bYNTtooltipUserNameTxt = _bYNTtooltip.FindById<TtfTextSceneObject>("UserNameTxt");
            _rightLabelLabel0 = _rightLabel.FindById<SceneObject>("Label0");
            _rightLabelLabel1 = _rightLabel.FindById<SceneObject>("Label1");
            _infoXpPointsText = _info.FindById<BitmapTextSceneObject>("InfoXpPointsText");
            _infoXpPointsNextLevelText = _info.FindById<BitmapTextSceneObject>("InfoXpPointsNextLevelText");
            _infoXpText = _info.FindById<BitmapTextSceneObject>("InfoXpText");
            _infoDeltaXpText = _info.FindById<BitmapTextSceneObject>("InfoDeltaXpText");
            _nextRewardText = _info.FindById<BitmapTextSceneObject>("NextRewardText");
            _maxBetText = _info.FindById<BitmapTextSceneObject>("MaxBetText");
            _multiplierXpTextContainer = _info.FindById<SceneObject>("MultiplierXpTextContainer");
            _multiplierTextContainer = _info.FindById<SceneObject>("MultiplierTextContainer");
            _levelEndCharText = _info.FindById<BitmapTextSceneObject>("LevelEndCharText");
            _vipLabel = _tRSMode.FindById<SceneObject>("VipLabel");
            _boostedLabel = _tRSMode.FindById<SceneObject>("BoostedLabel");
            _piggyUnlockLevel = _tooltips.FindById<SceneObject>("PiggyUnlockLevel");
            _piggyMaintenance = _tooltips.FindById<SceneObject>("PiggyMaintenance");
            _breakBtn = _tooltips.FindById<Evtero.Scene.V2.Widgets.Button>("BreakBtn");
            _breakBtn.Clicked += () =>
            {
                if(BreakCommand != null)
                {
                    BreakCommand();
                }
            };
            _note = _tooltips.FindById<SceneObject>("Note");
            _label = _tooltips.FindById<SceneObject>("Label");
            _piggyFull = _tooltips.FindById<SceneObject>("PiggyFull");
            // BtnBg is searched inside the OkBtn widget itself, so the button node is also the
            // parent of its background.
            _btnBg = _okBtn.FindById<NinePatchSceneObject>("BtnBg");
            _label0MultiplierText = _label0.FindById<BitmapTextSceneObject>("MultiplierText");
            _label1MultiplierText = _label1.FindById<BitmapTextSceneObject>("MultiplierText");
            _multiplierXpText = _multiplierXpTextContainer.FindById<BitmapTextSceneObject>("MultiplierXpText");
            _multiplierXpTextContainerLevelEndCharText = _multiplierXpTextContainer.FindById<BitmapTextSceneObject>("LevelEndCharText");
            _hammer = _piggyUnlockLevel.FindById<SceneObject>("Hammer");
            _percentText = _piggyMaintenance.FindById<BitmapTextSceneObject>("PercentText");
            _labelBg = _piggyMaintenance.FindById<SceneObject>("LabelBg");
            _pricePiggyText = _breakBtn.FindById<BitmapTextSceneObject>("PricePiggyText");
            _coinsPiggyText = _note.FindById<BitmapTextSceneObject>("CoinsPiggyText");
            _wasCoinsPiggyText = _note.FindById<BitmapTextSceneObject>("WasCoinsPiggyText");
            _label0DoubleText = _rightLabelLabel0.FindById<BitmapTextSceneObject>("DoubleText");
            _label1DoubleText = _rightLabelLabel1.FindById<BitmapTextSceneObject>("DoubleText");
            _label0LevelBonusLabelText = _rightLabelLabel0.FindById<BitmapTextSceneObject>("LevelBonusLabelText");
            _label1LevelBonusLabelText = _rightLabelLabel1.FindById<BitmapTextSceneObject>("LevelBonusLabelText");
            _multiplierTextContainerMultiplierText = _multiplierTextContainer.FindById<BitmapTextSceneObject>("MultiplierText");
            _labelMultiplierText = _label.FindById<BitmapTextSceneObject>("MultiplierText");

            // Created only after all lookups because TrsPanelVisibility reads InfoTrs.
            // base.InitializeComponents runs last, after every field is set.
            DataModel = new TooltipModel(this);

            base.InitializeComponents();
        }

        
        /// <summary>
        /// Each method from here on sends one fixed event name to one node's state machine through
        /// SendEvent, the name prefix tracing that node's path in the scene tree. None of them
        /// touches the promotion list, timers or _currentPromoId, so a state set this way on the
        /// right label is replaced at the next rotation step.
        /// </summary>
        public void Modes_TrsOff()
        {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("trs_off"));
        }
        public void Modes_TrsOn()
        {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("trs_on"));
        }
        public void Modes_RightLabelContainer_PiggyOff()
        {
            _rightLabelContainer.StateMachine.SendEvent(new ParamEvent<string>("piggy_off"));
        }
        public void Modes_RightLabelContainer_PiggyOn()
        {
            _rightLabelContainer.StateMachine.SendEvent(new ParamEvent<string>("piggy_on"));
        }
        /// <summary>
        /// These share nodes with the rotation, which itself uses PostStateMachineEvent rather than
        /// these SendEvent calls.
        /// </summary>
        public void Modes_RightLabelContainer_RightLabel_Static()
        {
            _rightLabel.StateMachine.SendEvent(new ParamEvent<string>("static"));
        }
        public void Modes_RightLabelContainer_RightLabel_Anim()
        {
            _rightLabel.StateMachine.SendEvent(new ParamEvent<string>("anim"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label0_Hide()
        {
            _rightLabelLabel0.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label0_LevelBuzz()
        {
            _rightLabelLabel0.StateMachine.SendEvent(new ParamEvent<string>("level_buzz"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label0_LevelBuzzLong()
        {
            _rightLabelLabel0.StateMachine.SendEvent(new ParamEvent<string>("level_buzz_long"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label0_Reward()
        {
            _rightLabelLabel0.StateMachine.SendEvent(new ParamEvent<string>("reward"));
        }
        /// <summary>
        /// level_up_faster and level_bonus are absent from RightLabelStateNames, so the rotation
        /// never posts them; only these direct calls, and their slot 1 counterparts, do.
        /// </summary>
        public void Modes_RightLabelContainer_RightLabel_Label0_LevelUpFaster()
        {
            _rightLabelLabel0.StateMachine.SendEvent(new ParamEvent<string>("level_up_faster"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label0_DoubleXp()
        {
            _rightLabelLabel0.StateMachine.SendEvent(new ParamEvent<string>("double_xp"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label0_LevelBonus()
        {
            _rightLabelLabel0.StateMachine.SendEvent(new ParamEvent<string>("level_bonus"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label0_MaxBet()
        {
            _rightLabelLabel0.StateMachine.SendEvent(new ParamEvent<string>("max_bet"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label0_MaxBetTransitionDis()
        {
            _rightLabelLabel0.StateMachine.SendEvent(new ParamEvent<string>("max_bet_transition_dis"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label0_MaxBetDis()
        {
            _rightLabelLabel0.StateMachine.SendEvent(new ParamEvent<string>("max_bet_dis"));
        }
        /// <summary>
        /// The Label1 methods mirror the Label0 set for the second rotation slot.
        /// </summary>
        public void Modes_RightLabelContainer_RightLabel_Label1_Hide()
        {
            _rightLabelLabel1.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label1_LevelBuzz()
        {
            _rightLabelLabel1.StateMachine.SendEvent(new ParamEvent<string>("level_buzz"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label1_LevelBuzzLong()
        {
            _rightLabelLabel1.StateMachine.SendEvent(new ParamEvent<string>("level_buzz_long"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label1_Reward()
        {
            _rightLabelLabel1.StateMachine.SendEvent(new ParamEvent<string>("reward"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label1_LevelUpFaster()
        {
            _rightLabelLabel1.StateMachine.SendEvent(new ParamEvent<string>("level_up_faster"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label1_DoubleXp()
        {
            _rightLabelLabel1.StateMachine.SendEvent(new ParamEvent<string>("double_xp"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label1_LevelBonus()
        {
            _rightLabelLabel1.StateMachine.SendEvent(new ParamEvent<string>("level_bonus"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label1_MaxBet()
        {
            _rightLabelLabel1.StateMachine.SendEvent(new ParamEvent<string>("max_bet"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label1_MaxBetTransitionDis()
        {
            _rightLabelLabel1.StateMachine.SendEvent(new ParamEvent<string>("max_bet_transition_dis"));
        }
        public void Modes_RightLabelContainer_RightLabel_Label1_MaxBetDis()
        {
            _rightLabelLabel1.StateMachine.SendEvent(new ParamEvent<string>("max_bet_dis"));
        }
        public void Modes_RightLabelContainer_MaxBet_HidePanel()
        {
            _maxBet.StateMachine.SendEvent(new ParamEvent<string>("hide_panel"));
        }
        public void Modes_RightLabelContainer_MaxBet_ShowPanel()
        {
            _maxBet.StateMachine.SendEvent(new ParamEvent<string>("show_panel"));
        }
        /// <summary>
        /// Appearance and Disappearance are the pair the max-bet touch flow uses to open and close
        /// the panel.
        /// </summary>
        public void Modes_RightLabelContainer_MaxBet_Appearance()
        {
            _maxBet.StateMachine.SendEvent(new ParamEvent<string>("appearance"));
        }
        public void Modes_RightLabelContainer_MaxBet_Disappearance()
        {
            _maxBet.StateMachine.SendEvent(new ParamEvent<string>("disappearance"));
        }
        /// <summary>
        /// The left label has its own two slots, Label0 and Label1, with identical event sets;
        /// nothing in this class rotates them.
        /// </summary>
        public void Modes_LeftLabel_Static()
        {
            _leftLabel.StateMachine.SendEvent(new ParamEvent<string>("static"));
        }
        public void Modes_LeftLabel_Anim()
        {
            _leftLabel.StateMachine.SendEvent(new ParamEvent<string>("anim"));
        }
        public void Modes_LeftLabel_Label0_Hide()
        {
            _label0.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
        public void Modes_LeftLabel_Label0_NowX()
        {
            _label0.StateMachine.SendEvent(new ParamEvent<string>("now_x"));
        }
        public void Modes_LeftLabel_Label0_BiggerBenefits()
        {
            _label0.StateMachine.SendEvent(new ParamEvent<string>("bigger_benefits"));
        }
        public void Modes_LeftLabel_Label0_StatusBoost()
        {
            _label0.StateMachine.SendEvent(new ParamEvent<string>("status_boost"));
        }
        public void Modes_LeftLabel_Label0_DoubleSp()
        {
            _label0.StateMachine.SendEvent(new ParamEvent<string>("double_sp"));
        }
        public void Modes_LeftLabel_Label0_X2Sp()
        {
            _label0.StateMachine.SendEvent(new ParamEvent<string>("x2_sp"));
        }
        public void Modes_LeftLabel_Label0_TrippleSp()
        {
            _label0.StateMachine.SendEvent(new ParamEvent<string>("tripple_sp"));
        }
        public void Modes_LeftLabel_Label0_X3Sp()
        {
            _label0.StateMachine.SendEvent(new ParamEvent<string>("x3_sp"));
        }
        public void Modes_LeftLabel_Label0_DoubleRc()
        {
            _label0.StateMachine.SendEvent(new ParamEvent<string>("double_rc"));
        }
        public void Modes_LeftLabel_Label0_X2Rc()
        {
            _label0.StateMachine.SendEvent(new ParamEvent<string>("x2_rc"));
        }
        public void Modes_LeftLabel_Label0_TrippleRc()
        {
            _label0.StateMachine.SendEvent(new ParamEvent<string>("tripple_rc"));
        }
        public void Modes_LeftLabel_Label0_X3Rc()
        {
            _label0.StateMachine.SendEvent(new ParamEvent<string>("x3_rc"));
        }
        public void Modes_LeftLabel_Label1_Hide()
        {
            _label1.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
        public void Modes_LeftLabel_Label1_NowX()
        {
            _label1.StateMachine.SendEvent(new ParamEvent<string>("now_x"));
        }
        public void Modes_LeftLabel_Label1_BiggerBenefits()
        {
            _label1.StateMachine.SendEvent(new ParamEvent<string>("bigger_benefits"));
        }
        public void Modes_LeftLabel_Label1_StatusBoost()
        {
            _label1.StateMachine.SendEvent(new ParamEvent<string>("status_boost"));
        }
        public void Modes_LeftLabel_Label1_DoubleSp()
        {
            _label1.StateMachine.SendEvent(new ParamEvent<string>("double_sp"));
        }
        public void Modes_LeftLabel_Label1_X2Sp()
        {
            _label1.StateMachine.SendEvent(new ParamEvent<string>("x2_sp"));
        }
        public void Modes_LeftLabel_Label1_TrippleSp()
        {
            _label1.StateMachine.SendEvent(new ParamEvent<string>("tripple_sp"));
        }
        public void Modes_LeftLabel_Label1_X3Sp()
        {
            _label1.StateMachine.SendEvent(new ParamEvent<string>("x3_sp"));
        }
        public void Modes_LeftLabel_Label1_DoubleRc()
        {
            _label1.StateMachine.SendEvent(new ParamEvent<string>("double_rc"));
        }
        public void Modes_LeftLabel_Label1_X2Rc()
        {
            _label1.StateMachine.SendEvent(new ParamEvent<string>("x2_rc"));
        }
        public void Modes_LeftLabel_Label1_TrippleRc()
        {
            _label1.StateMachine.SendEvent(new ParamEvent<string>("tripple_rc"));
        }
        public void Modes_LeftLabel_Label1_X3Rc()
        {
            _label1.StateMachine.SendEvent(new ParamEvent<string>("x3_rc"));
        }
        /// <summary>
        /// Events named InfoContainer go to the container node, while the Info methods go to the
        /// Info panel found inside it.
        /// </summary>
        public void Modes_InfoContainer_Higher()
        {
            _infoContainer.StateMachine.SendEvent(new ParamEvent<string>("higher"));
        }
        public void Modes_InfoContainer_Bottom()
        {
            _infoContainer.StateMachine.SendEvent(new ParamEvent<string>("bottom"));
        }
        public void Modes_InfoContainer_Info_HidePanel()
        {
            _info.StateMachine.SendEvent(new ParamEvent<string>("hide_panel"));
        }
        public void Modes_InfoContainer_Info_ShowPanel()
        {
            _info.StateMachine.SendEvent(new ParamEvent<string>("show_panel"));
        }
        public void Modes_InfoContainer_Info_DoubleXp()
        {
            _info.StateMachine.SendEvent(new ParamEvent<string>("double_xp"));
        }
        public void Modes_InfoContainer_Info_X10thLevel()
        {
            _info.StateMachine.SendEvent(new ParamEvent<string>("x10th_level"));
        }
        public void Modes_InfoContainer_Info_X10thLevelDoubleXp()
        {
            _info.StateMachine.SendEvent(new ParamEvent<string>("x10th_level_double_xp"));
        }
        /// <summary>
        /// LeftLabelInfo is the node exposed as LeftTooltip; these events go to its state machine.
        /// </summary>
        public void Modes_LeftLabelInfo_HidePanel()
        {
            _leftLabelInfo.StateMachine.SendEvent(new ParamEvent<string>("hide_panel"));
        }
        public void Modes_LeftLabelInfo_SingleNoTitle()
        {
            _leftLabelInfo.StateMachine.SendEvent(new ParamEvent<string>("single_no_title"));
        }
        public void Modes_LeftLabelInfo_Single()
        {
            _leftLabelInfo.StateMachine.SendEvent(new ParamEvent<string>("single"));
        }
        public void Modes_LeftLabelInfo_Double()
        {
            _leftLabelInfo.StateMachine.SendEvent(new ParamEvent<string>("double"));
        }
        public void Modes_LeftLabelInfo_Triple()
        {
            _leftLabelInfo.StateMachine.SendEvent(new ParamEvent<string>("triple"));
        }
        public void Modes_InfoTrs_HidePanel()
        {
            _infoTrs.StateMachine.SendEvent(new ParamEvent<string>("hide_panel"));
        }
        public void Modes_InfoTrs_TrsStatus()
        {
            _infoTrs.StateMachine.SendEvent(new ParamEvent<string>("trs_status"));
        }
        /// <summary>
        /// TRSMode events go to the node exposed as TrsMode, a child of InfoTrs; the VipLabel and
        /// BoostedLabel methods below address its children.
        /// </summary>
        public void Modes_InfoTrs_TRSMode_NoTrs()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("no_trs"));
        }
        public void Modes_InfoTrs_TRSMode_Bronze()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("bronze"));
        }
        public void Modes_InfoTrs_TRSMode_Silver()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("silver"));
        }
        public void Modes_InfoTrs_TRSMode_Gold()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("gold"));
        }
        public void Modes_InfoTrs_TRSMode_Platinum()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("platinum"));
        }
        public void Modes_InfoTrs_TRSMode_Diamond()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("diamond"));
        }
        public void Modes_InfoTrs_TRSMode_RoyalDiamond()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));
        }
        public void Modes_InfoTrs_TRSMode_BlackDiamond()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));
        }
        public void Modes_InfoTrs_TRSMode_VipLabel_Hide()
        {
            _vipLabel.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
        public void Modes_InfoTrs_TRSMode_VipLabel_Show()
        {
            _vipLabel.StateMachine.SendEvent(new ParamEvent<string>("show"));
        }
        public void Modes_InfoTrs_TRSMode_BoostedLabel_NoBoosted()
        {
            _boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("no_boosted"));
        }
        public void Modes_InfoTrs_TRSMode_BoostedLabel_Boosted()
        {
            _boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("boosted"));
        }
        /// <summary>
        /// Piggy events are split between PiggyContainer, its Tooltips child exposed as
        /// PiggyContainerTooltips, and nodes inside Tooltips. A shared name such as piggy_sale_show
        /// is sent separately to each node that takes it.
        /// </summary>
        public void Modes_PiggyContainer_PiggySaleHide()
        {
            _piggyContainer.StateMachine.SendEvent(new ParamEvent<string>("piggy_sale_hide"));
        }
        public void Modes_PiggyContainer_PiggySaleShow()
        {
            _piggyContainer.StateMachine.SendEvent(new ParamEvent<string>("piggy_sale_show"));
        }
        public void Modes_PiggyContainer_PiggyDoubleSeedShow()
        {
            _piggyContainer.StateMachine.SendEvent(new ParamEvent<string>("piggy_double_seed_show"));
        }
        public void Modes_PiggyContainer_Tooltips_HidePiggy()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("hide_piggy"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyCommonTooltipShow()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_common_tooltip_show"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyCommonTooltipHide()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_common_tooltip_hide"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyUnlockTooltipShow()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_unlock_tooltip_show"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyUnlockTooltipHide()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_unlock_tooltip_hide"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyMaintenanceShow()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_maintenance_show"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyMaintenanceHide()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_maintenance_hide"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyFullTooltipShow()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_full_tooltip_show"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyFullTooltipHide()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_full_tooltip_hide"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyBalanceTooltipShow()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_balance_tooltip_show"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyBalanceTooltipCount()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_balance_tooltip_count"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyBalanceTooltipBtn()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_balance_tooltip_btn"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyBalanceTooltipHide()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_balance_tooltip_hide"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyBalanceTooltipCap()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_balance_tooltip_cap"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggySaleTooltipShow()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_sale_tooltip_show"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggySaleTooltipHide()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_sale_tooltip_hide"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyDoubleSeedTooltipShow()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_double_seed_tooltip_show"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyDoubleSeedTooltipHide()
        {
            _tooltips.StateMachine.SendEvent(new ParamEvent<string>("piggy_double_seed_tooltip_hide"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyUnlockLevel_Hammer_PiggySaleHide()
        {
            _hammer.StateMachine.SendEvent(new ParamEvent<string>("piggy_sale_hide"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyUnlockLevel_Hammer_PiggySaleShow()
        {
            _hammer.StateMachine.SendEvent(new ParamEvent<string>("piggy_sale_show"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyMaintenance_LabelBg_PiggySaleHide()
        {
            _labelBg.StateMachine.SendEvent(new ParamEvent<string>("piggy_sale_hide"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyMaintenance_LabelBg_PiggySaleShow()
        {
            _labelBg.StateMachine.SendEvent(new ParamEvent<string>("piggy_sale_show"));
        }
        /// <summary>
        /// BreakBtn is a Button widget whose own StateMachine receives these events.
        /// </summary>
        public void Modes_PiggyContainer_Tooltips_BreakBtn_Up()
        {
            _breakBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void Modes_PiggyContainer_Tooltips_BreakBtn_UpDiscount()
        {
            _breakBtn.StateMachine.SendEvent(new ParamEvent<string>("up_discount"));
        }
        public void Modes_PiggyContainer_Tooltips_Note_PiggySaleHide()
        {
            _note.StateMachine.SendEvent(new ParamEvent<string>("piggy_sale_hide"));
        }
        public void Modes_PiggyContainer_Tooltips_Note_PiggySaleShow()
        {
            _note.StateMachine.SendEvent(new ParamEvent<string>("piggy_sale_show"));
        }
        public void Modes_PiggyContainer_Tooltips_Note_DoubleSeed()
        {
            _note.StateMachine.SendEvent(new ParamEvent<string>("double_seed"));
        }
        public void Modes_PiggyContainer_Tooltips_Label_PiggySaleHide()
        {
            _label.StateMachine.SendEvent(new ParamEvent<string>("piggy_sale_hide"));
        }
        public void Modes_PiggyContainer_Tooltips_Label_PiggySaleShow()
        {
            _label.StateMachine.SendEvent(new ParamEvent<string>("piggy_sale_show"));
        }
        public void Modes_PiggyContainer_Tooltips_Label_PiggyDoubleSeedShow()
        {
            _label.StateMachine.SendEvent(new ParamEvent<string>("piggy_double_seed_show"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyFull_PiggySaleHide()
        {
            _piggyFull.StateMachine.SendEvent(new ParamEvent<string>("piggy_sale_hide"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyFull_PiggySaleShow()
        {
            _piggyFull.StateMachine.SendEvent(new ParamEvent<string>("piggy_sale_show"));
        }
        public void Modes_PiggyContainer_Tooltips_PiggyFull_PiggySeed()
        {
            _piggyFull.StateMachine.SendEvent(new ParamEvent<string>("piggy_seed"));
        }
        public void Modes_PiggyContainer_PiggySaleBtn_Up()
        {
            _piggySaleBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        /// <summary>
        /// BYNTtooltip takes its own tier events; the UserNameTxt node inside it is a different
        /// node from the one in InfoTrs.
        /// </summary>
        public void Modes_BYNTtooltip_Hide()
        {
            _bYNTtooltip.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
        public void Modes_BYNTtooltip_Bronze()
        {
            _bYNTtooltip.StateMachine.SendEvent(new ParamEvent<string>("bronze"));
        }
        public void Modes_BYNTtooltip_Silver()
        {
            _bYNTtooltip.StateMachine.SendEvent(new ParamEvent<string>("silver"));
        }
        public void Modes_BYNTtooltip_Gold()
        {
            _bYNTtooltip.StateMachine.SendEvent(new ParamEvent<string>("gold"));
        }
        public void Modes_BYNTtooltip_Platinum()
        {
            _bYNTtooltip.StateMachine.SendEvent(new ParamEvent<string>("platinum"));
        }
        public void Modes_BYNTtooltip_Diamond()
        {
            _bYNTtooltip.StateMachine.SendEvent(new ParamEvent<string>("diamond"));
        }
        public void Modes_BYNTtooltip_RoyalDiamond()
        {
            _bYNTtooltip.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));
        }
        public void Modes_BYNTtooltip_OkBtn_Up()
        {
            _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void Modes_BYNTtooltip_OkBtn_Up2()
        {
            _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up2"));
        }
    }
}
