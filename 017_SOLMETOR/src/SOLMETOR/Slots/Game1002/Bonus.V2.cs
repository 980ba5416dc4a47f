/*
 * Wraps a bonus scene object as a UI control whose visual changes are string events sent to child
 * objects' state machines. InitializeComponents looks up the children under the "Mode" object by
 * id and forwards the two buttons' clicks to the public TryagainCommand and TakeofferCommand
 * fields. It then builds DataModel, which stores the four displayed texts by key. Callers pick
 * states through the one-line methods, for example Value3_Light, and set text through DataModel.
 * InitializeComponents must run before any of these, because the fields it fills stay null until
 * then.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

using SF.Common.UI;
using SF.Common.Utils;

using SOLMETOR.Resources.Core;
namespace SOLMETOR.Slots.Game1002
{

    /// <summary>
    /// Ten value cells, Value0 to Value9, each switch between default, light and dark states;
    /// Bonus1002UI drives them by digit index.
    /// </summary>
    public class Bonus : UIControl
    {
        /// <summary>
        /// Parent of every other child looked up here; its two states, game and popup, are set
        /// through Mode_Game and Mode_Popup.
        /// </summary>
        private SceneObject _mode;

        private SceneObject _value6;

        private SceneObject _value1;

        private SceneObject _value2;

        private SceneObject _value8;

        private SceneObject _value7;

        private SceneObject _value4;

        private SceneObject _value5;

        private SceneObject _value3;

        private SceneObject _value9;

        private SceneObject _value0;

        /// <summary>
        /// The text renderer fields are looked up but not written in this class; displayed values
        /// go through DataModel instead.
        /// </summary>
        private TextRendererSceneObject _offersText;

        private TextRendererSceneObject _totalWinText;

        private TextRendererSceneObject _winText;


        private TextRendererSceneObject _multiplierText;

        /// <summary>
        /// Message object with two states, offers and offer, selected by Msg_Offers and Msg_Offer.
        /// </summary>
        private SceneObject _msg;

        private Button _tryAgainBtn;

        /// <summary>
        /// Set by the owner. The click handler reads this field on each click, so a delegate
        /// replaced after initialisation still takes effect, and a null one is ignored.
        /// </summary>
        public Action TryagainCommand;

        /// <summary>
        /// Sends "up" or "dis" to the button's state machine and sets IsTouchable to match, so a
        /// button shown as disabled also ignores touches. Bonus1002UI enables it only while offers
        /// remain.
        /// </summary>
        public void SetTryAgainButton(bool enabled)
        {
            _tryAgainBtn.StateMachine.SendEvent(new ParamEvent<string>(enabled ? "up" : "dis"));
            _tryAgainBtn.IsTouchable = enabled;
        }

        private Button _takeOfferBtn;

        public Action TakeofferCommand;

        /// <summary>
        /// Created once in InitializeComponents and bound to this control; it is null before that.
        /// </summary>
        public BonusModel DataModel;


        public Bonus(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            // Every FindById after this one searches under _mode, so each id must exist below the
            // Mode object in the scene.
            _mode = _sceneObject.FindById<SceneObject>("Mode");
            _value6 = _mode.FindById<SceneObject>("Value6");
            _offersText = _mode.FindById<TextRendererSceneObject>("OffersText");
            _value1 = _mode.FindById<SceneObject>("Value1");
            _totalWinText = _mode.FindById<TextRendererSceneObject>("TotalWinText");
            _value2 = _mode.FindById<SceneObject>("Value2");
            _winText = _mode.FindById<TextRendererSceneObject>("WinText");
            _value8 = _mode.FindById<SceneObject>("Value8");
            _multiplierText = _mode.FindById<TextRendererSceneObject>("MultiplierText");
            _value7 = _mode.FindById<SceneObject>("Value7");
            _msg = _mode.FindById<SceneObject>("Msg");
            _value4 = _mode.FindById<SceneObject>("Value4");
            _tryAgainBtn = _mode.FindById<Button>("TryAgainBtn");
            // The lambda reads TryagainCommand at click time instead of capturing its value now;
            // TakeOfferBtn is wired the same way below.
            _tryAgainBtn.Clicked += () => { TryagainCommand?.Invoke(); };
            _value5 = _mode.FindById<SceneObject>("Value5");
            _takeOfferBtn = _mode.FindById<Button>("TakeOfferBtn");
            _takeOfferBtn.Clicked += () => { TakeofferCommand?.Invoke(); };
            _value3 = _mode.FindById<SceneObject>("Value3");
            _value9 = _mode.FindById<SceneObject>("Value9");
            _value0 = _mode.FindById<SceneObject>("Value0");
            
            // Built after all lookups and before the base initialisation runs.
            DataModel = new BonusModel(this);

            base.InitializeComponents();
        }

        #region States of scene objects
        /// <summary>
        /// Each method in this region sends one fixed state name to one child's state machine and
        /// returns at once. The scene's definition of that state does the visual work.
        /// </summary>
        public void Mode_Game()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("game"));
        }

        public void Mode_Popup()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("popup"));
        }

        /// <summary>
        /// All value cells share the same three state names: default, light and dark. Bonus1002UI
        /// calls the Light and Dark methods through arrays indexed 0 to 9.
        /// </summary>
        public void Value6_Default()
        {
            _value6.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Value6_Light()
        {
            _value6.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value6_Dark()
        {
            _value6.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Value1_Default()
        {
            _value1.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Value1_Light()
        {
            _value1.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value1_Dark()
        {
            _value1.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Value2_Default()
        {
            _value2.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Value2_Light()
        {
            _value2.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value2_Dark()
        {
            _value2.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Value8_Default()
        {
            _value8.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Value8_Light()
        {
            _value8.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value8_Dark()
        {
            _value8.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Value7_Default()
        {
            _value7.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Value7_Light()
        {
            _value7.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value7_Dark()
        {
            _value7.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Msg_Offers()
        {
            _msg.StateMachine.SendEvent(new ParamEvent<string>("offers"));
        }

        public void Msg_Offer()
        {
            _msg.StateMachine.SendEvent(new ParamEvent<string>("offer"));
        }

        public void Value4_Default()
        {
            _value4.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Value4_Light()
        {
            _value4.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value4_Dark()
        {
            _value4.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }
        public void Value5_Default()
        {
            _value5.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Value5_Light()
        {
            _value5.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value5_Dark()
        {
            _value5.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }
        public void Value3_Default()
        {
            _value3.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Value3_Light()
        {
            _value3.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value3_Dark()
        {
            _value3.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }
        public void Value9_Default()
        {
            _value9.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Value9_Light()
        {
            _value9.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value9_Dark()
        {
            _value9.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }
        public void Value0_Default()
        {
            _value0.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Value0_Light()
        {
            _value0.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value0_Dark()
        {
            _value0.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }
        #endregion


        /// <summary>
        /// Four string properties backed by the base Model's keyed storage. The getter and setter
        /// of each property use the same brace-wrapped key.
        /// </summary>
        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        [SuppressMessage("ReSharper", "UnusedMember.Global")]
        public class BonusModel : Model
        {
            /// <summary>
            /// Keys are fixed per property and shared by all instances.
            /// </summary>
            private static readonly String OffersKey = "{Offers}";
            private static readonly String TotalWinKey = "{TotalWin}";
            private static readonly String WinKey = "{Win}";
            private static readonly String MultiplierKey = "{Multiplier}";

            /// <summary>
            /// Bonus1002UI sets all four before showing the popup, each already formatted as a
            /// string.
            /// </summary>
            public String Offers { get => Get(OffersKey); set => Set(OffersKey, value); }
            public String TotalWin { get => Get(TotalWinKey); set => Set(TotalWinKey, value); }
            public String Win { get => Get(WinKey); set => Set(WinKey, value); }
            public String Multiplier { get => Get(MultiplierKey); set => Set(MultiplierKey, value); }

            /// <summary>
            /// Passes the owning Bonus control to the base Model.
            /// </summary>
            public BonusModel(Bonus sceneObject) : base(sceneObject)
            {
            }
        }
    }

}
