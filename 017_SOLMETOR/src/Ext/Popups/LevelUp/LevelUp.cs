/*
 * Binds a popup scene to code and exposes the pieces a sharing flow needs through IShareablePopup.
 * InitializeComponents resolves scene objects by ID as a tree: most sit under the Modes root, the
 * text objects under TextsModes, the button background under CollectBtn and the boosted label
 * under TRSMode, so each parent must be found before its children. It also wires the collect
 * button to CollectCommand and creates a string-keyed data model. Callers fill the model, read or
 * set the share checkbox, and switch visuals by sending string events to the state machines of the
 * mode objects; sound on and off go through the same path.
 */
using System;

namespace Ext.Popups.LevelUp
{
    using SF.Common.UI;

    using Nito.AsyncEx;

    using Evtero;
    using Evtero.Events;
    using Evtero.Content;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;

    [SceneResource("Ext/Popups/LevelUp/sceneLevelUp.object", ScreenConstructor._X1280x720)]
    public class LevelUp : UIControl, IShareablePopup
    {
        #region Scene Object Fields
        /// <summary>
        /// _modes is the root for most lookups, and it carries the top-level state machine switched
        /// by Modes_Default and Modes_Trs.
        /// </summary>
        SceneObject _modes;
		/// <summary>
		/// This checkbox backs both IsSharingSelected and ShareCheckBox, and its Down flag is the
		/// sharing choice.
		/// </summary>
		CheckBox _shareChb;
		SceneObject _maxBetMode;
		SceneObject _specialBonusMode;
		SceneObject _bonanzaBonusMode;
		Button _collectBtn;
		BitmapTextSceneObject _bonanzaBonusText;
		BitmapTextSceneObject _specialBonusText;
		BitmapTextSceneObject _maxBetText;
		BitmapTextSceneObject _upTo;
		SceneObject _soundMode;
		/// <summary>
		/// _textsModes and _tRSMode are parents for further lookups as well as state-machine
		/// targets. They must therefore be assigned before their children in InitializeComponents.
		/// </summary>
		SceneObject _textsModes;
		SceneObject _statusPointsMode;
		SceneObject _tRSMode;
		BitmapTextSceneObject _statusPointsText;
		/// <summary>
		/// This is found under the collect button rather than under _modes.
		/// </summary>
		NinePatchSceneObject _btnBg;
		BitmapTextSceneObject _prizeText;
		BitmapTextSceneObject _levelText;
		BitmapTextSceneObject _newPrizeText;
		BitmapTextSceneObject _multiplierText;
		BitmapTextSceneObject _strikethrough;
		NinePatchSceneObject _strikethroughN9;
		SceneObject _boostedLabel;
        #endregion
        #region Event System
        #region Delegates
        /// <summary>
        /// It is invoked when the collect button is clicked, and a null value means clicks do
        /// nothing.
        /// </summary>
        public Action CollectCommand;
        #endregion
        #endregion

        #region IShareablePopup Implementation

        /// <summary>
        /// There is no separate field: setting writes the checkbox's Down flag and getting reads it
        /// back, so the getter always reflects the checkbox's current state.
        /// </summary>
        public bool IsSharingSelected
        {
            set { _shareChb.Down = value; }
            get { return _shareChb.Down; }
        }

        /// <summary>
        /// This hands out the checkbox itself, so callers work on the same object that
        /// IsSharingSelected reads.
        /// </summary>
        public CheckBox ShareCheckBox
        {
            get { return _shareChb; }
        }

        #endregion

        #region Model
        /// <summary>
        /// As in the other popup model, each property maps to a fixed brace-wrapped key through the
        /// base Get/Set. Keys are compared as strings, so "{strikethrough}" in lower case is a
        /// different key from "{Strikethrough}".
        /// </summary>
        public class LevelUpModel : SOLMETOR.Resources.Core.Model
        {
            static readonly string BonanzaBonusKey = "{BonanzaBonus}";
            static readonly string SpecialBonusKey = "{SpecialBonus}";
            static readonly string MaxBetKey = "{MaxBet}";
            static readonly string StatusPointsKey = "{StatusPoints}";
            static readonly string PrizeKey = "{Prize}";
            static readonly string LevelKey = "{Level}";
            static readonly string NewPrizeKey = "{NewPrize}";
            static readonly string MultiplierKey = "{Multiplier}";
            static readonly string strikethroughKey = "{strikethrough}";

            public LevelUpModel(LevelUp sceneObject) : base(sceneObject) { }
            
            public string BonanzaBonus
            {
                get { return Get<string>(BonanzaBonusKey); }
                set { Set<string>(BonanzaBonusKey, value); }
            }
            public string SpecialBonus
            {
                get { return Get<string>(SpecialBonusKey); }
                set { Set<string>(SpecialBonusKey, value); }
            }
            public string MaxBet
            {
                get { return Get<string>(MaxBetKey); }
                set { Set<string>(MaxBetKey, value); }
            }
            public string StatusPoints
            {
                get { return Get<string>(StatusPointsKey); }
                set { Set<string>(StatusPointsKey, value); }
            }
            public string Prize
            {
                get { return Get<string>(PrizeKey); }
                set { Set<string>(PrizeKey, value); }
            }
            public string Level
            {
                get { return Get<string>(LevelKey); }
                set { Set<string>(LevelKey, value); }
            }
            public string NewPrize
            {
                get { return Get<string>(NewPrizeKey); }
                set { Set<string>(NewPrizeKey, value); }
            }
            public string Multiplier
            {
                get { return Get<string>(MultiplierKey); }
                set { Set<string>(MultiplierKey, value); }
            }
            public string strikethrough
            {
                get { return Get<string>(strikethroughKey); }
                set { Set<string>(strikethroughKey, value); }
            }
        }
		


        /// <summary>
        /// This is null until InitializeComponents runs, and each run assigns a new model.
        /// </summary>
        public LevelUpModel DataModel;
        #endregion
        public LevelUp(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager) { }
        
        protected override void InitializeComponents()
        {
            #region Scene Objects
            // It is resolved first, because every later lookup except those under _textsModes,
            // _collectBtn and _tRSMode searches inside it.
            _modes = _sceneObject.FindById<SceneObject>("Modes");

            _shareChb = _modes.FindById<CheckBox>("ShareChb");

            _maxBetMode = _modes.FindById<SceneObject>("MaxBetMode");

            _specialBonusMode = _modes.FindById<SceneObject>("SpecialBonusMode");

            _bonanzaBonusMode = _modes.FindById<SceneObject>("BonanzaBonusMode");

            _collectBtn = _modes.FindById<Button>("CollectBtn");
            // The null check runs on each click, so CollectCommand can be set after
            // initialization.
            _collectBtn.Clicked += () => { if (CollectCommand != null) CollectCommand(); };

            _bonanzaBonusText = _modes.FindById<BitmapTextSceneObject>("BonanzaBonusText");

            _specialBonusText = _modes.FindById<BitmapTextSceneObject>("SpecialBonusText");

            _maxBetText = _modes.FindById<BitmapTextSceneObject>("MaxBetText");

            _upTo = _modes.FindById<BitmapTextSceneObject>("UpTo");

            _soundMode = _modes.FindById<SceneObject>("soundMode");

            _textsModes = _modes.FindById<SceneObject>("TextsModes");

            _statusPointsMode = _modes.FindById<SceneObject>("StatusPointsMode");

            _tRSMode = _modes.FindById<SceneObject>("TRSMode");

            _statusPointsText = _modes.FindById<BitmapTextSceneObject>("StatusPointsText");

            // This lookup depends on _collectBtn having been assigned above.
            _btnBg = _collectBtn.FindById<NinePatchSceneObject>("BtnBg");

            // These six lookups search inside _textsModes, which was found earlier, not inside
            // _modes.
            _prizeText = _textsModes.FindById<BitmapTextSceneObject>("PrizeText");

            _levelText = _textsModes.FindById<BitmapTextSceneObject>("LevelText");

            _newPrizeText = _textsModes.FindById<BitmapTextSceneObject>("NewPrizeText");

            _multiplierText = _textsModes.FindById<BitmapTextSceneObject>("MultiplierText");

            _strikethrough = _textsModes.FindById<BitmapTextSceneObject>("Strikethrough");

            _strikethroughN9 = _textsModes.FindById<NinePatchSceneObject>("StrikethroughN9");

            // This lookup depends on _tRSMode from the earlier lookup.
            _boostedLabel = _tRSMode.FindById<SceneObject>("BoostedLabel");
            #endregion

            #region Data Model
            // The model is created last, after every scene object is resolved and before the base
            // call.
            DataModel = new LevelUpModel(this);
            #endregion

            base.InitializeComponents();
        }

		//BEGIN IShareablePopup IMPLEMENTATION
        public TextRendererSceneObject PrizeText { get { return _prizeText; } }

        /// <summary>
        /// This is the strikethrough text, returned as TextRendererSceneObject, the same type as
        /// PrizeText.
        /// </summary>
        public TextRendererSceneObject StripeLine { get { return _strikethrough; } }

        /// <summary>
        /// This is the nine-patch counterpart of StripeLine, taken from the StrikethroughN9 object.
        /// </summary>
        public NinePatchSceneObject StripeLine9 { get { return _strikethroughN9; } }

        /// <summary>
        /// Sound is driven through state: PlaySound sends "sound_on" and StopSound sends
        /// "sound_off" to _soundMode's state machine. Nothing is played directly here.
        /// </summary>
        public void PlaySound() { Modes_SoundMode_SoundOn(); }

        public void StopSound() { Modes_SoundMode_SoundOff(); }

		/// <summary>
		/// TrsModes exposes the tier object and BoostedLabel exposes its child, so a caller can
		/// reach them directly as well as through the Modes_TRSMode_ methods.
		/// </summary>
		public SceneObject TrsModes { get { return _tRSMode; } }
        public SceneObject BoostedLabel { get { return _boostedLabel; } }
		//END IShareablePopup IMPLEMENTATION

        #region Scene Manipulation Methods
        #region Core Modes

        public void Modes_Default()
        {
            // This sends "default" to the root, and Modes_Trs sends "trs" to the same state
            // machine.
            _modes.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Modes_Trs()
        {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("trs"));
        }
        #endregion
        #endregion

        #region Dependent Scene Modes
        /// <summary>
        /// Each method in this region targets one child object's own state machine with a fixed
        /// string, so children switch independently of the root. For example,
        /// Modes_MaxBetMode_Higher sends "higher" to _maxBetMode only.
        /// </summary>
        public void Modes_ShareChb_Up()
        {
            _shareChb.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void Modes_MaxBetMode_Default()
        {
            _maxBetMode.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Modes_MaxBetMode_Higher()
        {
            _maxBetMode.StateMachine.SendEvent(new ParamEvent<string>("higher"));
        }

        public void Modes_SpecialBonusMode_Default()
        {
            _specialBonusMode.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Modes_SpecialBonusMode_Higher()
        {
            _specialBonusMode.StateMachine.SendEvent(new ParamEvent<string>("higher"));
        }

        public void Modes_BonanzaBonusMode_Default()
        {
            _bonanzaBonusMode.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Modes_BonanzaBonusMode_Higher()
        {
            _bonanzaBonusMode.StateMachine.SendEvent(new ParamEvent<string>("higher"));
        }

        public void Modes_CollectBtn_Up()
        {
            _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        /// <summary>
        /// StopSound calls this method, and PlaySound calls Modes_SoundMode_SoundOn below.
        /// </summary>
        public void Modes_SoundMode_SoundOff()
        {
            _soundMode.StateMachine.SendEvent(new ParamEvent<string>("sound_off"));
        }

        public void Modes_SoundMode_SoundOn()
        {
            _soundMode.StateMachine.SendEvent(new ParamEvent<string>("sound_on"));
        }

        public void Modes_TextsModes_Default()
        {
            _textsModes.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        /// <summary>
        /// This sends "level_buzz", the texts object's only event here besides "default".
        /// </summary>
        public void Modes_TextsModes_LevelBuzz()
        {
            _textsModes.StateMachine.SendEvent(new ParamEvent<string>("level_buzz"));
        }

        public void Modes_StatusPointsMode_Default()
        {
            _statusPointsMode.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Modes_StatusPointsMode_Higher()
        {
            _statusPointsMode.StateMachine.SendEvent(new ParamEvent<string>("higher"));
        }

        /// <summary>
        /// The tier events all go to _tRSMode and run from "no_trs" through "black_diamond", which
        /// BuyNextPR_ has no method for.
        /// </summary>
        public void Modes_TRSMode_NoTrs()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("no_trs"));
        }

        public void Modes_TRSMode_Bronze()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("bronze"));
        }

        public void Modes_TRSMode_Silver()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("silver"));
        }

        public void Modes_TRSMode_Gold()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("gold"));
        }

        public void Modes_TRSMode_Platinum()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("platinum"));
        }

        public void Modes_TRSMode_Diamond()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("diamond"));
        }

        public void Modes_TRSMode_RoyalDiamond()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));
        }

        public void Modes_TRSMode_BlackDiamond()
        {
            _tRSMode.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));
        }

        /// <summary>
        /// This is sent to _boostedLabel, the child of _tRSMode, so the label state is set
        /// separately from the tier.
        /// </summary>
        public void Modes_TRSMode_BoostedLabel_NoBoosted()
        {
            _boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("no_boosted"));
        }

        public void Modes_TRSMode_BoostedLabel_Boosted()
        {
            _boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("boosted"));
        }

        #endregion
    }
}
