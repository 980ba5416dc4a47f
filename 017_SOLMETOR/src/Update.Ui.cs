/*
 * Connects the update-prompt scene to code. InitializeComponents finds the close button, the Mode
 * container with its title, text lines and Buttons group, and the three action buttons inside
 * Buttons. It connects each button's click to a public Action that may be left null. Callers pick
 * the prompt variant through the Mode_* triggers and the button layout through the Mode_Buttons_*
 * triggers, and fill DownloadSize and SlotName through DataModel. All of these use fields that
 * InitializeComponents sets, so it must run first.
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
    [SceneResource("UI/Common/sceneUpdate@.object")]
    public class Update : UIControl
    {
        /// <summary>
        /// Each Action runs when its button is clicked. The handler checks for null at click time,
        /// so commands may be assigned or swapped after initialization.
        /// </summary>
        public Action CloseCommand;
        public Action OkCommand;
        public Action LaterCommand;
        public Action OpenappstoreCommand;
        public UpdateModel DataModel;
        #region [ Element Queries ]
        private global::Evtero.Scene.V2.Widgets.Button _closeBtn;
        /// <summary>
        /// Cached elements. Every element except the close button lives under _mode, and the three
        /// action buttons live under _buttons.
        /// </summary>
        private global::Evtero.Scene.V2.SceneObject _mode;
        private global::Evtero.Scene.V2.NinePatchSceneObject _titleBg;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _line2;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _line0;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _line3;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _line6;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _line5;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _line7;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _titleTxt;
        private global::Evtero.Scene.V2.SceneObject _buttons;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _line4;
        private global::Evtero.Scene.V2.Widgets.Button _okBtn;
        private global::Evtero.Scene.V2.Widgets.Button _laterBtn;
        private global::Evtero.Scene.V2.Widgets.Button _openAppStoreBtn;
        private global::Evtero.Scene.V2.BitmapTextSceneObject _nameBtnText;
        private global::Evtero.Scene.V2.NinePatchSceneObject _okBtnBtnBg;
        private global::Evtero.Scene.V2.NinePatchSceneObject _laterBtnBtnBg;
        private global::Evtero.Scene.V2.NinePatchSceneObject _openAppStoreBtnBtnBg;
        /// <summary>
        /// Exposes the Line2 text object through the TextRendererSceneObject type.
        /// </summary>
        public TextRendererSceneObject Line2
        {
            get { return _line2; }
        }
        #endregion
        public Update(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }
        /// <summary>
        /// Lookups follow the hierarchy: Mode is found at the root first, then its children, then
        /// the children of Buttons, then the parts inside each button. Each nested search uses a
        /// reference assigned earlier in this method, so reordering them would search through null.
        /// </summary>
        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("CloseBtn");
            _closeBtn.Clicked += () =>
            {
                if(CloseCommand != null)
                {
                    CloseCommand();
                }
            };
            _mode = _sceneObject.FindById<SceneObject>("Mode");
            _titleBg = _mode.FindById<NinePatchSceneObject>("TitleBg");
            _line2 = _mode.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("Line2");
            _line0 = _mode.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("Line0");
            _line3 = _mode.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("Line3");
            _line6 = _mode.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("Line6");
            _line5 = _mode.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("Line5");
            _line7 = _mode.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("Line7");
            _titleTxt = _mode.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("TitleTxt");
            _buttons = _mode.FindById<SceneObject>("Buttons");
            _line4 = _mode.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("Line4");
            _okBtn = _buttons.FindById<global::Evtero.Scene.V2.Widgets.Button>("OkBtn");
            _okBtn.Clicked += () =>
            {
                if(OkCommand != null)
                {
                    OkCommand();
                }
            };
            _laterBtn = _buttons.FindById<global::Evtero.Scene.V2.Widgets.Button>("LaterBtn");
            _laterBtn.Clicked += () =>
            {
                if(LaterCommand != null)
                {
                    LaterCommand();
                }
            };
            _openAppStoreBtn = _buttons.FindById<global::Evtero.Scene.V2.Widgets.Button>("OpenAppStoreBtn");
            _openAppStoreBtn.Clicked += () =>
            {
                if(OpenappstoreCommand != null)
                {
                    OpenappstoreCommand();
                }
            };
            // NameBtnText is looked up only inside LaterBtn, and each BtnBg inside its own button.
            // The three BtnBg fields therefore come from three separate button subtrees even
            // though they share an id.
            _nameBtnText = _laterBtn.FindById<global::Evtero.Scene.V2.BitmapTextSceneObject>("NameBtnText");
            _okBtnBtnBg = _okBtn.FindById<NinePatchSceneObject>("BtnBg");
            _laterBtnBtnBg = _laterBtn.FindById<NinePatchSceneObject>("BtnBg");
            _openAppStoreBtnBtnBg = _openAppStoreBtn.FindById<NinePatchSceneObject>("BtnBg");
			DataModel = new UpdateModel(this);
            base.InitializeComponents();
        }
        #region [ State Machines Triggers ]
        public void CloseBtn_Up()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void CloseBtn_Dis()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        /// <summary>
        /// Mode events choose the prompt variant: available0, available1 or required.
        /// </summary>
        public void Mode_Available0()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("available0"));
        }
        public void Mode_Available1()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("available1"));
        }
        public void Mode_Required()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("required"));
        }
        /// <summary>
        /// These go to the Buttons group and choose its layout with the two, one_open_app_store or
        /// one_ok event.
        /// </summary>
        public void Mode_Buttons_Two()
        {
            _buttons.StateMachine.SendEvent(new ParamEvent<string>("two"));
        }
        public void Mode_Buttons_OneOpenAppStore()
        {
            _buttons.StateMachine.SendEvent(new ParamEvent<string>("one_open_app_store"));
        }
        public void Mode_Buttons_OneOk()
        {
            _buttons.StateMachine.SendEvent(new ParamEvent<string>("one_ok"));
        }
        public void Mode_Buttons_OkBtn_Up()
        {
            _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        /// <summary>
        /// The OK button has four up events (up, up_reload, up_lobby and up_great), each a separate
        /// event for its state machine.
        /// </summary>
        public void Mode_Buttons_OkBtn_UpReload()
        {
            _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up_reload"));
        }
        public void Mode_Buttons_OkBtn_UpLobby()
        {
            _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up_lobby"));
        }
        public void Mode_Buttons_OkBtn_UpGreat()
        {
            _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up_great"));
        }
        public void Mode_Buttons_LaterBtn_Up()
        {
            _laterBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void Mode_Buttons_OpenAppStoreBtn_Up()
        {
            _openAppStoreBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        #endregion
		#region [ Model ]
		/// <summary>
		/// Stores the prompt's values in the base Model under brace-wrapped keys. Both properties
		/// are strings, so a number such as a download size must be formatted by the caller before
		/// it is assigned.
		/// </summary>
		public class UpdateModel : Model
		{
			public UpdateModel(Update sceneObject)
				: base(sceneObject)
			{
			}
			public string DownloadSize
			{
				get { return Get(DownloadSizeKey); }
				set { Set(DownloadSizeKey, value); }
			}
			public string SlotName
			{
				get { return Get(SlotNameKey); }
				set { Set(SlotNameKey, value); }
			}
			/// <summary>
			/// These keys tie each property to its stored entry; editing one changes which entry
			/// the property reads and writes.
			/// </summary>
			private static readonly string DownloadSizeKey = "{DownloadSize}";
			private static readonly string SlotNameKey = "{SlotName}";
		}
		#endregion
    }
}
