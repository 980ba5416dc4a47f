/*
 * Runs a fifteen-sector bonus wheel screen. InitializeComponents finds the scene children by id
 * and routes their button clicks to public Action fields. SetData writes segment values onto the
 * wheel, rotated so the largest value lands on sector 6, and SetTrsData fills the loyalty-status
 * benefit texts. Start hooks the exit states and starts a RotatingSectors instance. Update copies
 * its angle onto the wheel every frame. Stop(sector) turns a segment key into a wheel slot using
 * the offset that SetData stored, so SetData must run before Stop. The Mode_ methods each send one
 * named event to a child's state machine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Core.RotatingSectors;
using SOLMETOR.Resources.Core;
using Evtero;
using Evtero.Actions;
using Evtero.Components;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Fsm;
using Evtero.Models;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using BRITEVEX.Shared.Loyalty;

namespace Ext.MegaBonus
{
    /// <summary>
    /// Scene-backed control for the bonus wheel. Every field below is filled by
    /// InitializeComponents, so none of them can be used before the base class has run that method.
    /// </summary>
    [SceneResource("Ext/MegaBonus/sceneMegaBonus@.object")]
    public class MegaBonus : UIControl
    {
        /// <summary>
        /// String view model bound to this control. Each property reads and writes one slot of the
        /// base Model through Get and Set under its own fixed brace-wrapped key. The four keys are
        /// distinct, so setting one property never changes another.
        /// </summary>
        public class MegaBonusModel : Model
        {
            /// <summary>
            /// The key strings must match whatever the base Model resolves them against. Renaming
            /// one here without changing its counterpart detaches the property from its slot.
            /// </summary>
            static readonly string BonanzaBonusKey = "{BonanzaBonus}";
            static readonly string HouseBonusKey = "{HouseBonus}";
            static readonly string FriendsBonusKey = "{FriendsBonus}";
            static readonly string TotalWinKey = "{TotalWin}";

            public MegaBonusModel(MegaBonus sceneObject) : base(sceneObject)
            {
            }

            public string BonanzaBonus
            {
                get { return Get(BonanzaBonusKey); }
                set { Set(BonanzaBonusKey, value); }
            }

            public string HouseBonus
            {
                get { return Get(HouseBonusKey); }
                set { Set(HouseBonusKey, value); }
            }

            public string FriendsBonus
            {
                get { return Get(FriendsBonusKey); }
                set { Set(FriendsBonusKey, value); }
            }

            public string TotalWin
            {
                get { return Get(TotalWinKey); }
                set { Set(TotalWinKey, value); }
            }
        }

        /// <summary>
        /// Root state-machine object of the screen. Most other children are looked up under it, and
        /// Start reads two of its states by id.
        /// </summary>
        SceneObject _mode;
        SceneObject _tRS;
        /// <summary>
        /// Rotating container of the sector backgrounds and texts. The Angle setter writes its
        /// transform, and SetData finds Sector{n} and SectorBg{n} inside it.
        /// </summary>
        SceneObject _wheel;
        SpriteSceneObject _lug;
        Button _startBtn;
        /// <summary>
        /// Public command hooks. The click handlers wired in InitializeComponents read these fields
        /// at click time, so a command may be assigned or replaced after initialization, and a null
        /// field makes the click do nothing.
        /// </summary>
        public Action StartCommand;
        Button _eQ2ToolTip;
        public Action Eq2tooltipCommand;
        SceneObject _infoPanel;
        Button _collectBtn;
        public Action CollectCommand;
        Button _friendsBonusInfoBtn;
        public Action FriendsbonusinfoCommand;
        Button _houseBonusInfoBtn;
        public Action HousebonusinfoCommand;
        BitmapTextSceneObject _bonanzaBonusTest;
        BitmapTextSceneObject _houseBonusTest;
        BitmapTextSceneObject _friendsBonusTest;
        BitmapTextSceneObject _totalWinText;
        CheckBox _shareChb;
        Button _specialBtn;
        public Action SpecialCommand;
        SceneObject _bonusType;
        SceneObject _backlight;
        SceneObject _statusSymbol;
        SceneObject _textMode;
        SceneObject _boostedLabel0;
        SceneObject _boostedLabel1;
        SceneObject _boostedLabel2;
        SceneObject _boostedLabel3;
        SceneObject _boostedLabel4;
        SpriteSceneObject _sectorBg3;
        SpriteSceneObject _sectorBg4;
        SpriteSceneObject _sectorBg5;
        SpriteSceneObject _sectorBg6;
        SpriteSceneObject _sectorBg7;
        SpriteSceneObject _sectorBg8;
        SpriteSceneObject _sectorBg9;
        SpriteSceneObject _sectorBg10;
        SpriteSceneObject _sectorBg11;
        SpriteSceneObject _sectorBg12;
        SpriteSceneObject _sectorBg13;
        SpriteSceneObject _sectorBg14;
        SpriteSceneObject _sectorBg0;
        SpriteSceneObject _sectorBg1;
        SpriteSceneObject _sectorBg2;
        BitmapTextSceneObject _sector11;
        BitmapTextSceneObject _sector12;
        BitmapTextSceneObject _sector13;
        BitmapTextSceneObject _sector14;
        BitmapTextSceneObject _sector0;
        BitmapTextSceneObject _sector1;
        BitmapTextSceneObject _sector2;
        BitmapTextSceneObject _sector3;
        BitmapTextSceneObject _sector4;
        /// <summary>
        /// Parent of Sector6. Its transform color is copied onto the text of any other sector that
        /// also holds the maximum value.
        /// </summary>
        SceneObject _sector6Color;
        BitmapTextSceneObject _sector7;
        BitmapTextSceneObject _sector8;
        BitmapTextSceneObject _sector9;
        BitmapTextSceneObject _sector10;
        BitmapTextSceneObject _sector5;
        SceneObject _blinkingTextEarthquake;
        SceneObject _infoPanelMode;
        BitmapTextSceneObject _diamondValueText;
        BitmapTextSceneObject _platinumValueText;
        BitmapTextSceneObject _goldValueText;
        BitmapTextSceneObject _silverValueText;
        SceneObject _text0;
        SceneObject _text1;
        SceneObject _text2;
        SceneObject _text3;
        SceneObject _text4;
        SceneObject _text5;
        BitmapTextSceneObject _sector6;
        BitmapTextSceneObject _statusBonus;
        SceneObject _vipLabel;
        SceneObject _boostedLabel;
        BitmapTextSceneObject _bronzeValueText;
        BitmapTextSceneObject _text0SilverValueText;
        BitmapTextSceneObject _text1GoldValueText;
        BitmapTextSceneObject _text2PlatinumValueText;
        BitmapTextSceneObject _text3DiamondValueText;
        BitmapTextSceneObject _royalDiamondValueText;
        BitmapTextSceneObject _blackDiamondValueText;

        /// <summary>
        /// Created in InitializeComponents before base.InitializeComponents is called, so it is
        /// null until the control is initialized.
        /// </summary>
        public MegaBonusModel DataModel;
        public TextRendererSceneObject StatusBonus { get { return _statusBonus; } }

        public TextRendererSceneObject BronzeValueText { get { return _bronzeValueText; } }

        public TextRendererSceneObject SilverValueText { get { return _silverValueText;  } }
        public TextRendererSceneObject SilverValueText0 { get { return _text0SilverValueText; } }
        public TextRendererSceneObject GoldValueText { get { return _goldValueText; } }
        public TextRendererSceneObject GoldValueText1 { get { return _text1GoldValueText; } }
        public TextRendererSceneObject PlatinumValueText { get { return _platinumValueText; } }
        public TextRendererSceneObject PlatinumValueText2 { get { return _text2PlatinumValueText; } }
        public TextRendererSceneObject DiamondValueText { get { return _diamondValueText; } }
        public TextRendererSceneObject DiamondValueText3 { get { return _text3DiamondValueText; } }
        public TextRendererSceneObject RoyalDiamondValueText { get { return _royalDiamondValueText; } }
        /// <summary>
        /// Unlike its sibling properties, this one is typed as BitmapTextSceneObject. SetTrsData
        /// uses it both to set text and to toggle Visible.
        /// </summary>
        public BitmapTextSceneObject BlackDiamondValueText { get { return _blackDiamondValueText; } }
        public SceneObject InfoPanelMode { get { return _infoPanelMode; } }
        public SceneObject InfoPanel { get { return _infoPanel; } }
        public SceneObject Trs { get { return _tRS; } }
        public SceneObject Backlight { get { return _backlight; } }
        public SceneObject TextMode { get { return _textMode; } }


        /// <summary>
        /// Mirrors the share checkbox's Down flag in both directions. Reading it reflects the
        /// user's current choice, and writing it changes the checkbox.
        /// </summary>
        public bool IsSharingSelected
        {
            get { return _shareChb.Down; }
            set { _shareChb.Down = value; }
        }

        public Button CollectBtn { get { return _collectBtn; } }

        /// <summary>
        /// Only clears touchability. It sends no state event, so the visual state stays as it was
        /// unless Mode_StartBtn_Dis is also called.
        /// </summary>
        public void DisableStartButton()
        {
            _startBtn.IsTouchable = false;
        }

        /// <summary>
        /// Both events start with an empty handler, so they are never null and can be raised
        /// without a null check even when nobody has subscribed.
        /// </summary>
        public event Action Disappeared = () => { };
        public event Action Stopped = () => { };

        /// <summary>
        /// Write-only. It forwards the value straight to the wheel transform and is set each frame
        /// from the rotation in Update.
        /// </summary>
        public float Angle
        {
            set
            {
                _wheel.TransformModel.Angle = value;
            }
        }

        /// <summary>
        /// Simulates the wheel's spin with acceleration, a minimal run, stopping and a bounce. Its
        /// sector count is the same SectorsCount constant that the offset arithmetic in SetData and
        /// Stop uses, so the wheel slots and the slot indices stay in step.
        /// </summary>
        readonly RotatingSectors _rotating = 
            new RotatingSectors(new RotatingSectorsSettings
            {
                SectorsCount = SectorsCount,
                Speed = 180,
                AcceleratingTime = TimeSpan.FromSeconds(1.0f),
                StoppingTime = TimeSpan.FromSeconds(1.0f),
                MinimalRunTime = TimeSpan.FromSeconds(5.0f),
                BounceTime = TimeSpan.FromSeconds(2.0f),
                BounceMaxAngle = 2.4f
            });

        /// <summary>
        /// Runs the base update first and then moves the rotation forward by the frame's elapsed
        /// time. The resulting angle goes onto the wheel, so the spin only moves while this control
        /// is being updated.
        /// </summary>
        public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel, AbstractModel[] customModels)
        {
            base.Update(time, transformModel, colorModel, customModels);

            _rotating.Update(time.ElapsedTime);
            Angle = _rotating.Angle;
        }

        public MegaBonus(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }

        /// <summary>
        /// Enter actions of the two exit states raise Disappeared when they finish. These are the
        /// states named by the events that Mode_Disappearance and Mode_TransitionToSpinOfFortune
        /// send. Each call adds these handlers again, so calling Start twice raises Disappeared
        /// twice per exit.
        /// </summary>
        public void Start()
        {
            ((AbstractAction) _mode.StateMachine.FindStateById("disappearance").EnterAction)
                .Done += () => Disappeared();
            ((AbstractAction) _mode.StateMachine.FindStateById("transition_to_spin_of_fortune").EnterAction).Done +=
                () => Disappeared();

            // OnStop removes itself after firing, so subscribing here before each Start leaves
            // exactly one handler per spin.
            _rotating.OnStop += OnStop;
            _rotating.Start();

        }

        /// <summary>
        /// Raises Stopped first and then unsubscribes. A Stopped handler that calls Start again
        /// therefore subscribes a fresh OnStop before this method's removal runs, and the removal
        /// then takes that new handler off again.
        /// </summary>
        void OnStop()
        {
            Stopped();
            _rotating.OnStop -= OnStop;
        }

        /// <summary>
        /// Maps a segment key to its wheel slot with the same shift SetData used, adding
        /// SectorsCount before the modulo so the result stays non-negative. Example: with _offset
        /// 3, sector 9 gives (9 - 3 + 15) % 15 = 6, and sector 1 gives 13. If SetData has not run
        /// yet, _offset is 0 and the key is used as is.
        /// </summary>
        public void Stop(int sector)
        {
            _rotating.Stop((sector - _offset + SectorsCount) % SectorsCount);
        }

        /// <summary>
        /// Number of slots by which segment keys are shifted onto wheel sectors. SetData sets it,
        /// Stop reads it, and it stays between 0 and 14 when the max key is non-negative.
        /// </summary>
        int _offset;

        /// <summary>
        /// Wheel slot that always receives the first key holding the maximum value. It is also the
        /// slot whose parent color serves as the highlight text color.
        /// </summary>
        const int SectorWithMaxValue = 6;
        const int SectorsCount = 15;

        /// <summary>
        /// Throws on an empty dictionary, because Max needs at least one value, and throws on keys
        /// that are not integers, because of int.Parse. Keys are expected to be the segment numbers
        /// 0 to 14. A key outside that range can map to a slot with no matching scene object.
        /// </summary>
        public void SetData(Dictionary<string, double> segments)
        {
            var maxValue = segments.Values.Max();

            // Rotation that brings the max key to slot 6. Example: if the max is at key "9", the
            // offset is (9 - 6 + 15) % 15 = 3, so key 9 is drawn in Sector6 and key 0 in Sector12.
            _offset = ( GetKeyWithMaxValue(segments, maxValue)-SectorWithMaxValue + SectorsCount) % SectorsCount;

            foreach (var pair in segments)
            {
                // Applies the same shift as Stop, so the segment that Stop later names is the slot
                // that actually shows that value.
                var key = (int.Parse(pair.Key) - _offset + SectorsCount) % SectorsCount;

                var textObject = _wheel.FindById<TextRendererSceneObject>("Sector" + key);

                // Exact equality works here because maxValue was taken from these same values.
                // Every sector that ties the maximum gets a fully white opaque background. Only
                // the slot-6 sector keeps its own text color, and tied sectors elsewhere take the
                // Sector6Color tint.
                if (pair.Value == maxValue)
                {
                    _wheel.FindById<SceneObject>(string.Format("SectorBg{0}", key)).TransformModel.Color = new Color(new ColorF(1,1,1,1));
                    if (key != SectorWithMaxValue )
                        textObject.TransformModel.Color = _sector6Color.TransformModel.Color;
                }

                // Rounds half away from zero before truncating to long. For example, 1234.5
                // becomes 1235 and -2.5 becomes -3, and the whole number is then formatted by
                // ToCommaSeparatedString.
                string stringValue = ((long) Math.Round(pair.Value, MidpointRounding.AwayFromZero)).ToCommaSeparatedString();

                textObject.Text = stringValue;
            }
        }

        /// <summary>
        /// Does nothing when trsEnabled is false. When it is true, it shows the status panel and
        /// picks a text layout from the status level. The comparison with Gold depends on the
        /// declared order of LoyaltyStatus. Levels above Gold use option_2, Gold uses option_1 and
        /// the rest use option_0. Above Gold, every status except Vip also shows the status symbol
        /// and hides the black-diamond text.
        /// </summary>
        public void SetTrsData(bool trsEnabled, LoyaltyStatus socialStatus, LoyaltyService loyaltyService)
        {
          if (trsEnabled)
          {
            Mode_TRS_Show();

            if (socialStatus > LoyaltyStatus.Gold)
            {
              Mode_TRS_TextMode_Option2();

              if (socialStatus != LoyaltyStatus.Vip)
              {
                Mode_TRS_StatusSymbol_ShowSymbol();
                BlackDiamondValueText.Visible = false;
              }
            }
            else
            {
              if (socialStatus == LoyaltyStatus.Gold)
              {
                Mode_TRS_TextMode_Option1();
              }
              else
              {
                Mode_TRS_TextMode_Option0();
              }
            }
          
          

           // Each tier's Luck benefit is read by explicit status. Bronze is kept as a raw number
           // because its text falls back when the value is zero.
           var bronze = loyaltyService.GetBenefitRealValue(LoyaltyStatus.Free, LoyaltyBenefit.Luck);
           var benefitBronzeText = GetBenefitText(bronze);
           var benefitSilverText = GetBenefitText(loyaltyService.GetBenefitRealValue(LoyaltyStatus.Silver, LoyaltyBenefit.Luck));
           var benefitGoldText = GetBenefitText(loyaltyService.GetBenefitRealValue(LoyaltyStatus.Gold, LoyaltyBenefit.Luck));
           var benefitPlatinumText = GetBenefitText(loyaltyService.GetBenefitRealValue(LoyaltyStatus.Platinum, LoyaltyBenefit.Luck));
           var benefitDiamondText = GetBenefitText(loyaltyService.GetBenefitRealValue(LoyaltyStatus.Diamond, LoyaltyBenefit.Luck));
           var benefitRoyalDiamondText = GetBenefitText(loyaltyService.GetBenefitRealValue(LoyaltyStatus.RoyalDiamond, LoyaltyBenefit.Luck));
           var benefitBlackDiamond = GetBenefitText(loyaltyService.GetBenefitRealValue(LoyaltyStatus.Vip, LoyaltyBenefit.Luck));

          // When the bronze value is exactly zero, or on either side of it, the fixed "10%" is
          // shown instead of the computed "+0%". The fallback has no leading plus sign.
          BronzeValueText.EditedLine.Text = Math.Abs(bronze) > 0 ? benefitBronzeText : "10%";
           // Silver, gold, platinum and diamond each appear in two labels, one directly under
           // TextMode and one under a TextN child, so both get the same string.
           SilverValueText.EditedLine.Text = benefitSilverText;
           SilverValueText0.EditedLine.Text = benefitSilverText;
           GoldValueText.EditedLine.Text = benefitGoldText;
           GoldValueText1.EditedLine.Text = benefitGoldText;
           PlatinumValueText.EditedLine.Text = benefitPlatinumText;
           PlatinumValueText2.EditedLine.Text = benefitPlatinumText;
           DiamondValueText.EditedLine.Text = benefitDiamondText;
           DiamondValueText3.EditedLine.Text = benefitDiamondText;
           RoyalDiamondValueText.EditedLine.Text = benefitRoyalDiamondText;
           BlackDiamondValueText.EditedLine.Text = benefitBlackDiamond;
           // Uses the single-argument GetBenefitRealValue overload and shows the value times 100
           // with no plus sign or percent sign. Default double formatting applies, so a fractional
           // result keeps its decimal digits.
           StatusBonus.EditedLine.Text =
                    (loyaltyService.GetBenefitRealValue(LoyaltyBenefit.Luck) * 100).ToString();
           }
        }

        /// <summary>
        /// Scales a fraction to a percentage and frames it with plus and percent signs, for example
        /// 0.15 becomes "+15%". The interpolation uses the current culture and default double
        /// formatting, so non-round products can show long decimals.
        /// </summary>
        private string GetBenefitText(double value)
        {
            string text = $"+{ value * 100.0}%";
            return text;
        }


        /// <summary>
        /// Returns the first key in dictionary enumeration order whose value equals maxValue. With
        /// tied maxima, only that key is placed on slot 6. Throws if no key matches or if the key
        /// is not an integer.
        /// </summary>
        private int GetKeyWithMaxValue(Dictionary<string, double> segments, double maxValue)
        {
            return int.Parse(segments.First(v => v.Value == maxValue).Key);
        }

        /// <summary>
        /// The lookups depend on their order: _tRS, _wheel, _textMode, _text0 to _text5, _infoPanel
        /// and _infoPanelMode must be assigned before the children searched under them. Moving a
        /// line above its parent's lookup makes it search a null parent.
        /// </summary>
        protected override void InitializeComponents()
        {
            _mode = _sceneObject.FindById<SceneObject>("Mode");
            _tRS = _mode.FindById<SceneObject>("TRS");
            _wheel = _mode.FindById<SceneObject>("Wheel");
            _lug = _mode.FindById<SpriteSceneObject>("Lug");
            _startBtn = _mode.FindById<Button>("StartBtn");
            // Each click lambda checks its command field when the click happens, not at wiring
            // time, so later assignments to the public Action fields take effect.
            _startBtn.Clicked += () => { if (StartCommand != null) StartCommand(); };
            _eQ2ToolTip = _mode.FindById<Button>("EQ2ToolTip");
            _eQ2ToolTip.Clicked += () => { if (Eq2tooltipCommand != null) Eq2tooltipCommand(); };
            _infoPanel = _mode.FindById<SceneObject>("InfoPanel");
            _collectBtn = _mode.FindById<Button>("CollectBtn");
            _collectBtn.Clicked += () => { if (CollectCommand != null) CollectCommand(); };
            _friendsBonusInfoBtn = _mode.FindById<Button>("FriendsBonusInfoBtn");
            _friendsBonusInfoBtn.Clicked += () => { if (FriendsbonusinfoCommand != null) FriendsbonusinfoCommand(); };
            _houseBonusInfoBtn = _mode.FindById<Button>("HouseBonusInfoBtn");
            _houseBonusInfoBtn.Clicked += () => { if (HousebonusinfoCommand != null) HousebonusinfoCommand(); };
            _bonanzaBonusTest = _mode.FindById<BitmapTextSceneObject>("BonanzaBonusTest");
            _houseBonusTest = _mode.FindById<BitmapTextSceneObject>("HouseBonusTest");
            _friendsBonusTest = _mode.FindById<BitmapTextSceneObject>("FriendsBonusTest");
            _totalWinText = _mode.FindById<BitmapTextSceneObject>("TotalWinText");
            _shareChb = _mode.FindById<CheckBox>("ShareChb");
            _specialBtn = _mode.FindById<Button>("SpecialBtn");
            _specialBtn.Clicked += () => { if (SpecialCommand != null) SpecialCommand(); };
            _bonusType = _mode.FindById<SceneObject>("BonusType");
            _backlight = _tRS.FindById<SceneObject>("Backlight");
            _statusSymbol = _tRS.FindById<SceneObject>("StatusSymbol");
            _textMode = _tRS.FindById<SceneObject>("TextMode");
            _boostedLabel0 = _tRS.FindById<SceneObject>("BoostedLabel0");
            _boostedLabel1 = _tRS.FindById<SceneObject>("BoostedLabel1");
            _boostedLabel2 = _tRS.FindById<SceneObject>("BoostedLabel2");
            _boostedLabel3 = _tRS.FindById<SceneObject>("BoostedLabel3");
            _boostedLabel4 = _tRS.FindById<SceneObject>("BoostedLabel4");
            _sectorBg3 = _wheel.FindById<SpriteSceneObject>("SectorBg3");
            _sectorBg4 = _wheel.FindById<SpriteSceneObject>("SectorBg4");
            _sectorBg5 = _wheel.FindById<SpriteSceneObject>("SectorBg5");
            _sectorBg6 = _wheel.FindById<SpriteSceneObject>("SectorBg6");
            _sectorBg7 = _wheel.FindById<SpriteSceneObject>("SectorBg7");
            _sectorBg8 = _wheel.FindById<SpriteSceneObject>("SectorBg8");
            _sectorBg9 = _wheel.FindById<SpriteSceneObject>("SectorBg9");
            _sectorBg10 = _wheel.FindById<SpriteSceneObject>("SectorBg10");
            _sectorBg11 = _wheel.FindById<SpriteSceneObject>("SectorBg11");
            _sectorBg12 = _wheel.FindById<SpriteSceneObject>("SectorBg12");
            _sectorBg13 = _wheel.FindById<SpriteSceneObject>("SectorBg13");
            _sectorBg14 = _wheel.FindById<SpriteSceneObject>("SectorBg14");
            _sectorBg0 = _wheel.FindById<SpriteSceneObject>("SectorBg0");
            _sectorBg1 = _wheel.FindById<SpriteSceneObject>("SectorBg1");
            _sectorBg2 = _wheel.FindById<SpriteSceneObject>("SectorBg2");
            _sector11 = _wheel.FindById<BitmapTextSceneObject>("Sector11");
            _sector12 = _wheel.FindById<BitmapTextSceneObject>("Sector12");
            _sector13 = _wheel.FindById<BitmapTextSceneObject>("Sector13");
            _sector14 = _wheel.FindById<BitmapTextSceneObject>("Sector14");
            _sector0 = _wheel.FindById<BitmapTextSceneObject>("Sector0");
            _sector1 = _wheel.FindById<BitmapTextSceneObject>("Sector1");
            _sector2 = _wheel.FindById<BitmapTextSceneObject>("Sector2");
            _sector3 = _wheel.FindById<BitmapTextSceneObject>("Sector3");
            _sector4 = _wheel.FindById<BitmapTextSceneObject>("Sector4");
            _sector6Color = _wheel.FindById<SceneObject>("Sector6Color");
            _sector7 = _wheel.FindById<BitmapTextSceneObject>("Sector7");
            _sector8 = _wheel.FindById<BitmapTextSceneObject>("Sector8");
            _sector9 = _wheel.FindById<BitmapTextSceneObject>("Sector9");
            _sector10 = _wheel.FindById<BitmapTextSceneObject>("Sector10");
            _sector5 = _wheel.FindById<BitmapTextSceneObject>("Sector5");
            // Searched under the tooltip button rather than under _mode.
            _blinkingTextEarthquake = _eQ2ToolTip.FindById<SceneObject>("BlinkingTextEarthquake");
            // This inner "Mode" is a different object from _mode, found under the info panel. Its
            // state machine receives the status and bonus-type events.
            _infoPanelMode = _infoPanel.FindById<SceneObject>("Mode");
            _diamondValueText = _textMode.FindById<BitmapTextSceneObject>("DiamondValueText");
            _platinumValueText = _textMode.FindById<BitmapTextSceneObject>("PlatinumValueText");
            _goldValueText = _textMode.FindById<BitmapTextSceneObject>("GoldValueText");
            _silverValueText = _textMode.FindById<BitmapTextSceneObject>("SilverValueText");
            _text0 = _textMode.FindById<SceneObject>("Text0");
            _text1 = _textMode.FindById<SceneObject>("Text1");
            _text2 = _textMode.FindById<SceneObject>("Text2");
            _text3 = _textMode.FindById<SceneObject>("Text3");
            _text4 = _textMode.FindById<SceneObject>("Text4");
            _text5 = _textMode.FindById<SceneObject>("Text5");
            _sector6 = _sector6Color.FindById<BitmapTextSceneObject>("Sector6");
            _statusBonus = _infoPanelMode.FindById<BitmapTextSceneObject>("StatusBonus");
            _vipLabel = _infoPanelMode.FindById<SceneObject>("VipLabel");
            _boostedLabel = _infoPanelMode.FindById<SceneObject>("BoostedLabel");
            // The TextMode layer and its Text0 child both contain a child named "SilverValueText".
            // Each is looked up under its own parent, so they stay separate fields.
            _bronzeValueText = _text0.FindById<BitmapTextSceneObject>("BronzeValueText");
            _text0SilverValueText = _text0.FindById<BitmapTextSceneObject>("SilverValueText");
            _text1GoldValueText = _text1.FindById<BitmapTextSceneObject>("GoldValueText");
            _text2PlatinumValueText = _text2.FindById<BitmapTextSceneObject>("PlatinumValueText");
            _text3DiamondValueText = _text3.FindById<BitmapTextSceneObject>("DiamondValueText");
            _royalDiamondValueText = _text4.FindById<BitmapTextSceneObject>("RoyalDiamondValueText");
            _blackDiamondValueText = _text5.FindById<BitmapTextSceneObject>("BlackDiamondValueText");
            // Created after all lookups and before the base initialization, so DataModel already
            // exists when the base class's initialization runs.
            DataModel = new MegaBonusModel(this);
            base.InitializeComponents();
        }

        /// <summary>
        /// Each Mode_ method sends a single named event to one child's state machine. The string
        /// must match an event that machine handles, and nothing here checks the name.
        /// </summary>
        public void Mode_Hide() { _mode.StateMachine.SendEvent(new ParamEvent<string>("hide")); }
        public void Mode_Appearance() { _mode.StateMachine.SendEvent(new ParamEvent<string>("appearance")); }
        public void Mode_Rotate() { _mode.StateMachine.SendEvent(new ParamEvent<string>("rotate")); }
        public void Mode_WinAnimation() { _mode.StateMachine.SendEvent(new ParamEvent<string>("win_animation")); }
        /// <summary>
        /// Sends the event named like the "disappearance" state. When that state's enter action
        /// finishes, the Done handler hooked in Start raises Disappeared.
        /// </summary>
        public void Mode_Disappearance() { _mode.StateMachine.SendEvent(new ParamEvent<string>("disappearance")); }
        /// <summary>
        /// Sends the event named like the "transition_to_spin_of_fortune" state, which Start hooks
        /// to raise Disappeared in the same way as the disappearance state.
        /// </summary>
        public void Mode_TransitionToSpinOfFortune() { _mode.StateMachine.SendEvent(new ParamEvent<string>("transition_to_spin_of_fortune")); }
        public void Mode_TRS_Hide() { _tRS.StateMachine.SendEvent(new ParamEvent<string>("hide")); }
        /// <summary>
        /// SetTrsData calls this whenever TRS is enabled, before it chooses a text layout.
        /// </summary>
        public void Mode_TRS_Show() { _tRS.StateMachine.SendEvent(new ParamEvent<string>("show")); }
        public void Mode_TRS_Backlight_Backlight4() { _backlight.StateMachine.SendEvent(new ParamEvent<string>("backlight4")); }
        public void Mode_TRS_Backlight_Backlight3() { _backlight.StateMachine.SendEvent(new ParamEvent<string>("backlight3")); }
        public void Mode_TRS_Backlight_Backlight2() { _backlight.StateMachine.SendEvent(new ParamEvent<string>("backlight2")); }
        public void Mode_TRS_Backlight_Backlight1() { _backlight.StateMachine.SendEvent(new ParamEvent<string>("backlight1")); }
        public void Mode_TRS_Backlight_Backlight0() { _backlight.StateMachine.SendEvent(new ParamEvent<string>("backlight0")); }
        public void Mode_TRS_StatusSymbol_HideSymbol() { _statusSymbol.StateMachine.SendEvent(new ParamEvent<string>("hide_symbol")); }
        /// <summary>
        /// SetTrsData calls this for levels above Gold except Vip.
        /// </summary>
        public void Mode_TRS_StatusSymbol_ShowSymbol() { _statusSymbol.StateMachine.SendEvent(new ParamEvent<string>("show_symbol")); }
        /// <summary>
        /// The three text layouts are chosen by SetTrsData from the loyalty status: option_0 for
        /// levels below Gold, option_1 for Gold and option_2 for levels above Gold.
        /// </summary>
        public void Mode_TRS_TextMode_Option0() { _textMode.StateMachine.SendEvent(new ParamEvent<string>("option_0")); }
        public void Mode_TRS_TextMode_Option1() { _textMode.StateMachine.SendEvent(new ParamEvent<string>("option_1")); }
        public void Mode_TRS_TextMode_Option2() { _textMode.StateMachine.SendEvent(new ParamEvent<string>("option_2")); }
        public void Mode_TRS_TextMode_Text0_Static() { _text0.StateMachine.SendEvent(new ParamEvent<string>("static")); }
        public void Mode_TRS_TextMode_Text0_Anim() { _text0.StateMachine.SendEvent(new ParamEvent<string>("anim")); }
        public void Mode_TRS_TextMode_Text1_Static() { _text1.StateMachine.SendEvent(new ParamEvent<string>("static")); }
        public void Mode_TRS_TextMode_Text1_Anim() { _text1.StateMachine.SendEvent(new ParamEvent<string>("anim")); }
        public void Mode_TRS_TextMode_Text2_Static() { _text2.StateMachine.SendEvent(new ParamEvent<string>("static")); }
        public void Mode_TRS_TextMode_Text2_Anim() { _text2.StateMachine.SendEvent(new ParamEvent<string>("anim")); }
        public void Mode_TRS_TextMode_Text3_Static() { _text3.StateMachine.SendEvent(new ParamEvent<string>("static")); }
        public void Mode_TRS_TextMode_Text3_Anim() { _text3.StateMachine.SendEvent(new ParamEvent<string>("anim")); }
        public void Mode_TRS_TextMode_Text4_Static() { _text4.StateMachine.SendEvent(new ParamEvent<string>("static")); }
        public void Mode_TRS_TextMode_Text4_Anim() { _text4.StateMachine.SendEvent(new ParamEvent<string>("anim")); }
        public void Mode_TRS_TextMode_Text5_Static() { _text5.StateMachine.SendEvent(new ParamEvent<string>("static")); }
        public void Mode_TRS_TextMode_Text5_Anim() { _text5.StateMachine.SendEvent(new ParamEvent<string>("anim")); }
        public void Mode_TRS_BoostedLabel0_NoBoosted() { _boostedLabel0.StateMachine.SendEvent(new ParamEvent<string>("no_boosted")); }
        public void Mode_TRS_BoostedLabel0_Boosted() { _boostedLabel0.StateMachine.SendEvent(new ParamEvent<string>("boosted")); }
        public void Mode_TRS_BoostedLabel1_NoBoosted() { _boostedLabel1.StateMachine.SendEvent(new ParamEvent<string>("no_boosted")); }
        public void Mode_TRS_BoostedLabel1_Boosted() { _boostedLabel1.StateMachine.SendEvent(new ParamEvent<string>("boosted")); }
        public void Mode_TRS_BoostedLabel2_NoBoosted() { _boostedLabel2.StateMachine.SendEvent(new ParamEvent<string>("no_boosted")); }
        public void Mode_TRS_BoostedLabel2_Boosted() { _boostedLabel2.StateMachine.SendEvent(new ParamEvent<string>("boosted")); }
        public void Mode_TRS_BoostedLabel3_NoBoosted() { _boostedLabel3.StateMachine.SendEvent(new ParamEvent<string>("no_boosted")); }
        public void Mode_TRS_BoostedLabel3_Boosted() { _boostedLabel3.StateMachine.SendEvent(new ParamEvent<string>("boosted")); }
        public void Mode_TRS_BoostedLabel4_NoBoosted() { _boostedLabel4.StateMachine.SendEvent(new ParamEvent<string>("no_boosted")); }
        public void Mode_TRS_BoostedLabel4_Boosted() { _boostedLabel4.StateMachine.SendEvent(new ParamEvent<string>("boosted")); }
        public void Mode_StartBtn_Up() { _startBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void Mode_StartBtn_Dis() { _startBtn.StateMachine.SendEvent(new ParamEvent<string>("dis")); }
        public void Mode_EQ2ToolTip_Hide() { _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("hide")); }
        public void Mode_EQ2ToolTip_StartAnim() { _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("start_anim")); }
        public void Mode_EQ2ToolTip_TooltipShow() { _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("tooltip_show")); }
        public void Mode_EQ2ToolTip_TooltipHide() { _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("tooltip_hide")); }
        public void Mode_EQ2ToolTip_DisEarthquake() { _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("dis_earthquake")); }
        public void Mode_EQ2ToolTip_Up() { _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void Mode_EQ2ToolTip_EarthquakeShow() { _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("earthquake_show")); }
        public void Mode_InfoPanel_Hide() { _infoPanel.StateMachine.SendEvent(new ParamEvent<string>("hide")); }
        public void Mode_InfoPanel_AppearanceInfoPanel() { _infoPanel.StateMachine.SendEvent(new ParamEvent<string>("appearance_info_panel")); }
        public void Mode_InfoPanel_DisappearanceInfoPanel() { _infoPanel.StateMachine.SendEvent(new ParamEvent<string>("disappearance_info_panel")); }
        /// <summary>
        /// These events go to the inner info-panel Mode object, not to the screen's root _mode. The
        /// event names are used exactly as spelled, including "firends_bonus".
        /// </summary>
        public void Mode_InfoPanel_Mode_NoTrs() { _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("no_trs")); }
        public void Mode_InfoPanel_Mode_HouseBonus() { _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("house_bonus")); }
        public void Mode_InfoPanel_Mode_FirendsBonus() { _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("firends_bonus")); }
        public void Mode_InfoPanel_Mode_FirendsBonus2() { _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("firends_bonus2")); }
        public void Mode_InfoPanel_Mode_ComboBonus() { _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("combo_bonus")); }
        public void Mode_InfoPanel_Mode_ConnectBonus() { _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("connect_bonus")); }
        public void Mode_InfoPanel_Mode_Bronze() { _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("bronze")); }
        public void Mode_InfoPanel_Mode_Silver() { _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("silver")); }
        public void Mode_InfoPanel_Mode_Gold() { _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("gold")); }
        public void Mode_InfoPanel_Mode_Platinum() { _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("platinum")); }
        public void Mode_InfoPanel_Mode_Diamond() { _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("diamond")); }
        public void Mode_InfoPanel_Mode_RoyalDiamond() { _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond")); }
        public void Mode_InfoPanel_Mode_BlackDiamond() { _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("black_diamond")); }
        public void Mode_InfoPanel_Mode_VipLabel_Hide() { _vipLabel.StateMachine.SendEvent(new ParamEvent<string>("hide")); }
        public void Mode_InfoPanel_Mode_VipLabel_Show() { _vipLabel.StateMachine.SendEvent(new ParamEvent<string>("show")); }
        public void Mode_InfoPanel_Mode_BoostedLabel_NoBoosted() { _boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("no_boosted")); }
        public void Mode_InfoPanel_Mode_BoostedLabel_Boosted() { _boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("boosted")); }
        /// <summary>
        /// The collect button's animation events go to the same Button whose Clicked event invokes
        /// CollectCommand, so changing its state here does not unhook that command.
        /// </summary>
        public void Mode_CollectBtn_StartAnim() { _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("start_anim")); }
        public void Mode_CollectBtn_TransitionToUp() { _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("transition_to_up")); }
        public void Mode_CollectBtn_Up() { _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void Mode_CollectBtn_Dis() { _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("dis")); }
        public void Mode_FriendsBonusInfoBtn_Up() { _friendsBonusInfoBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void Mode_FriendsBonusInfoBtn_Dis() { _friendsBonusInfoBtn.StateMachine.SendEvent(new ParamEvent<string>("dis")); }
        public void Mode_HouseBonusInfoBtn_Up() { _houseBonusInfoBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void Mode_HouseBonusInfoBtn_Dis() { _houseBonusInfoBtn.StateMachine.SendEvent(new ParamEvent<string>("dis")); }
        public void Mode_ShareChb_Up() { _shareChb.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void Mode_ShareChb_Dis() { _shareChb.StateMachine.SendEvent(new ParamEvent<string>("dis")); }
        public void Mode_SpecialBtn_Hide() { _specialBtn.StateMachine.SendEvent(new ParamEvent<string>("hide")); }
        public void Mode_SpecialBtn_Up() { _specialBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void Mode_SpecialBtn_Dis() { _specialBtn.StateMachine.SendEvent(new ParamEvent<string>("dis")); }
        /// <summary>
        /// The second up and disabled variants are separate events on the same button state machine
        /// from up and dis.
        /// </summary>
        public void Mode_SpecialBtn_Up2() { _specialBtn.StateMachine.SendEvent(new ParamEvent<string>("up2")); }
        public void Mode_SpecialBtn_Dis2() { _specialBtn.StateMachine.SendEvent(new ParamEvent<string>("dis2")); }
        /// <summary>
        /// Switches the bonus-type indicator between its house and status states.
        /// </summary>
        public void Mode_BonusType_House() { _bonusType.StateMachine.SendEvent(new ParamEvent<string>("house")); }
        public void Mode_BonusType_Status() { _bonusType.StateMachine.SendEvent(new ParamEvent<string>("status")); }
    }
}
