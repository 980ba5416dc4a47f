/*
 * Binds the bottom-bar scene named in the SceneResource attribute to code. InitializeComponents
 * looks up the buttons, text objects and panels by id, connects each button's Clicked event to a
 * public Action field, and creates the data model. Callers assign SpinCommand and the other
 * Actions to react to presses, call the trigger methods to send named string events to single
 * elements' state machines, and write Win, Bet, Info and MaxBet through DataModel. The trigger
 * methods and DataModel use fields that InitializeComponents sets, so they can be used only after
 * it has run.
 */
using SOLMETOR.Resources.Core;
using SF.Common.UI;
using System;
using Evtero.Content;
using Evtero.Events;
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Input;
using Evtero.Scene;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Media;
using Evtero.Utils;
using Evtero.Ext;
using Evtero;
namespace UI.Common
{
    [SceneResource("UI/Common/sceneBottomPanel@.object")]
    public class BottomPanel : UIControl
    {
        /// <summary>
        /// Invoked when SpinBtn is clicked, and may stay null because the click handler skips a
        /// null Action. The handler reads this field on every click, so assigning or replacing it
        /// after initialization takes effect at once.
        /// </summary>
        public Action SpinCommand;
        public Action MaxbetCommand;
        public Action InfoCommand;
        public Action BetdecreaseCommand;
        public Action BetincreaseCommand;
        /// <summary>
        /// Created at the end of InitializeComponents and null until then.
        /// </summary>
        public BottomPanelModel DataModel;
        #region [ Element Queries ]
        /// <summary>
        /// Cached element references filled in by InitializeComponents. Several are children of
        /// other elements and are searched for under that parent instead of the scene root.
        /// </summary>
        private global::Evtero.Scene.V2.SceneObject _gameInfoPanel;
        private global::Evtero.Scene.V2.Widgets.Button _spinBtn;
        private global::Evtero.Scene.V2.Widgets.Button _maxBetBtn;
        private global::Evtero.Scene.V2.Widgets.Button _infoBtn;
        private global::Evtero.Scene.V2.Widgets.Button _betDecreaseBtn;
        private global::Evtero.Scene.V2.Widgets.Button _betIncreaseBtn;
        private global::Evtero.Scene.V2.SceneObject _labelMaxBet;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _winText;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _betText;
        private global::Evtero.Scene.V2.SceneObject _infoPanel;
        private global::Evtero.Scene.V2.SceneObject _panel;
        private global::Evtero.Scene.V2.SceneObject _label;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _maxBetText;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _msgText;
        public global::Evtero.Scene.V2.Widgets.Button SpinButton
        {
            get { return _spinBtn; }
        }
        public global::Evtero.Scene.V2.Widgets.Button BetIncrease
        {
            get { return _betIncreaseBtn; }
        }
        public global::Evtero.Scene.V2.Widgets.Button BetDecrease
        {
            get { return _betDecreaseBtn; }
        }
        public global::Evtero.Scene.V2.Widgets.Button MaxBet
        {
            get { return _maxBetBtn; }
        }
        public global::Evtero.Scene.V2.Widgets.Button Info
        {
            get { return _infoBtn; }
        }
        /// <summary>
        /// Returns the Panel element found under GameInfoPanel, which is the object the
        /// GameInfoPanel_Panel_* triggers drive. It does not return the InfoPanel element kept in
        /// _infoPanel.
        /// </summary>
        public global::Evtero.Scene.V2.SceneObject InfoPanel
        {
            get { return _panel; }
        }
        /// <summary>
        /// Exposes the win text object through its SceneObject base type.
        /// </summary>
        public global::Evtero.Scene.V2.SceneObject WinText
        {
            get { return _winText; }
        }
        #endregion
        /// <summary>
        /// Only forwards to the base; element lookups happen later, in InitializeComponents.
        /// </summary>
        public BottomPanel(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }
        /// <summary>
        /// Resolves every element by id and connects the click handlers. Nested lookups use a
        /// parent found earlier in this method: Panel is searched inside GameInfoPanel, Label
        /// inside MaxBetBtn, MaxBetText inside InfoPanel and MsgText inside Panel. Moving a child's
        /// lookup above its parent's would call FindById on a null reference.
        /// </summary>
        protected override void InitializeComponents()
        {
            _gameInfoPanel = _sceneObject.FindById<SceneObject>("GameInfoPanel");
            _spinBtn = _sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("SpinBtn");
            // The handler checks the command for null at click time, so a click before any command
            // is assigned does nothing.
            _spinBtn.Clicked += () =>
            {
                if(SpinCommand != null)
                {
                    SpinCommand();
                }
            };
            _maxBetBtn = _sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("MaxBetBtn");
            _maxBetBtn.Clicked += () =>
            {
                if(MaxbetCommand != null)
                {
                    MaxbetCommand();
                }
            };
            _infoBtn = _sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("InfoBtn");
            _infoBtn.Clicked += () =>
            {
                if(InfoCommand != null)
                {
                    InfoCommand();
                }
            };
            _betDecreaseBtn = _sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("BetDecreaseBtn");
            _betDecreaseBtn.Clicked += () =>
            {
                if(BetdecreaseCommand != null)
                {
                    BetdecreaseCommand();
                }
            };
            _betIncreaseBtn = _sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("BetIncreaseBtn");
            _betIncreaseBtn.Clicked += () =>
            {
                if(BetincreaseCommand != null)
                {
                    BetincreaseCommand();
                }
            };
            _labelMaxBet = _sceneObject.FindById<SceneObject>("LabelMaxBet");
            _winText = _sceneObject.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("WinText");
            _betText = _sceneObject.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("BetText");
            _infoPanel = _sceneObject.FindById<SceneObject>("InfoPanel");
            _panel = _gameInfoPanel.FindById<SceneObject>("Panel");
            _label = _maxBetBtn.FindById<SceneObject>("Label");
            _maxBetText = _infoPanel.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("MaxBetText");
            _msgText = _panel.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("MsgText");
			DataModel = new BottomPanelModel(this);
            base.InitializeComponents();
        }
        #region [ State Machines Triggers ]
        /// <summary>
        /// Each trigger wraps a fixed event name in a ParamEvent&lt;string&gt; and sends it to one
        /// element's state machine. Renaming a method does not change behaviour, but editing its
        /// string changes which event the element receives.
        /// </summary>
        public void GameInfoPanel_Panel_Default()
        {
            _panel.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }
        public void GameInfoPanel_Panel_Tournaments()
        {
            _panel.StateMachine.SendEvent(new ParamEvent<string>("tournaments"));
        }
        /// <summary>
        /// The spin button has six events: up and dis, plus _stop and _blank variants of each.
        /// </summary>
        public void SpinBtn_Up()
        {
            _spinBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void SpinBtn_Dis()
        {
            _spinBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        public void SpinBtn_UpStop()
        {
            _spinBtn.StateMachine.SendEvent(new ParamEvent<string>("up_stop"));
        }
        public void SpinBtn_DisStop()
        {
            _spinBtn.StateMachine.SendEvent(new ParamEvent<string>("dis_stop"));
        }
        public void SpinBtn_UpBlank()
        {
            _spinBtn.StateMachine.SendEvent(new ParamEvent<string>("up_blank"));
        }
        public void SpinBtn_DisBlank()
        {
            _spinBtn.StateMachine.SendEvent(new ParamEvent<string>("dis_blank"));
        }
        public void MaxBetBtn_Up()
        {
            _maxBetBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void MaxBetBtn_Dis()
        {
            _maxBetBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        /// <summary>
        /// These two target the Label child of MaxBetBtn. They do not target the separate
        /// LabelMaxBet element, which LabelMaxBet_HideLabel and LabelMaxBet_ShowMaxBet drive.
        /// </summary>
        public void MaxBetBtn_Label_HideLabel()
        {
            _label.StateMachine.SendEvent(new ParamEvent<string>("hide_label"));
        }
        public void MaxBetBtn_Label_Higher()
        {
            _label.StateMachine.SendEvent(new ParamEvent<string>("higher"));
        }
        public void InfoBtn_Up()
        {
            _infoBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void InfoBtn_Dis()
        {
            _infoBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        public void InfoBtn_Pressed()
        {
            _infoBtn.StateMachine.SendEvent(new ParamEvent<string>("pressed"));
        }
        public void BetDecreaseBtn_Up()
        {
            _betDecreaseBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void BetDecreaseBtn_Dis()
        {
            _betDecreaseBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        public void BetIncreaseBtn_Up()
        {
            _betIncreaseBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void BetIncreaseBtn_Dis()
        {
            _betIncreaseBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        public void LabelMaxBet_HideLabel()
        {
            _labelMaxBet.StateMachine.SendEvent(new ParamEvent<string>("hide_label"));
        }
        public void LabelMaxBet_ShowMaxBet()
        {
            _labelMaxBet.StateMachine.SendEvent(new ParamEvent<string>("show_max_bet"));
        }
        /// <summary>
        /// InfoPanel_* send to _infoPanel, the element found at the scene root, not to the object
        /// the InfoPanel property returns.
        /// </summary>
        public void InfoPanel_Hide()
        {
            _infoPanel.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
        public void InfoPanel_MaxBet()
        {
            _infoPanel.StateMachine.SendEvent(new ParamEvent<string>("max_bet"));
        }
        #endregion
		#region [ Model ]
		/// <summary>
		/// Gives typed access to the panel's values. Each property reads or writes the base Model's
		/// storage under a fixed brace-wrapped key, so two properties given the same key would
		/// share one value.
		/// </summary>
		public class BottomPanelModel : Model
		{
			public BottomPanelModel(BottomPanel sceneObject)
				: base(sceneObject)
			{
			}
			public string Win
			{
				get { return Get(WinKey); }
				set { Set(WinKey, value); }
			}
			public string Bet
			{
				get { return Get(BetKey); }
				set { Set(BetKey, value); }
			}
			public string Info
			{
				get { return Get(InfoKey); }
				set { Set(InfoKey, value); }
			}
			public string MaxBet
			{
				get { return Get(MaxBetKey); }
				set { Set(MaxBetKey, value); }
			}
			/// <summary>
			/// These key strings are the only link between a property and its stored entry;
			/// changing one changes which entry that property uses.
			/// </summary>
			private static readonly string WinKey = "{Win}";
			private static readonly string BetKey = "{Bet}";
			private static readonly string InfoKey = "{Info}";
			private static readonly string MaxBetKey = "{MaxBet}";
		}
		#endregion
    }
}
