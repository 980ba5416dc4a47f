/*
 * Binds the service popup scene. InitializeComponents resolves four speed check boxes, a scroll
 * bar container, a title, the close and reset buttons and an item placeholder. It then finds the
 * BtnName label inside each speed check box and the reset button. Close and reset clicks are
 * forwarded to public command delegates. A ServicePopupModel bound to this control is created
 * last, just before base initialization. The remaining methods send disabled, up or hide events to
 * single widget state machines, and the model stores five Name strings by key.
 */
namespace debug.Popups {
    using System;
    using System.Linq;
    using Evtero.Content;
    using Evtero.Events;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;
    using SF.Common.UI;
    using SOLMETOR.Resources.Core;

    /*SceneModelStart*/[SceneResource("debug/Popups/sceneServicePopup.object", ScreenConstructor.ByResource/*choice from scene resources start*/)]/*SceneModelEnd*/
    public class ServicePopup: UIControl {
        /*GenDeclareStart*/
        private CheckBox _speedCheckbox3;
        private CheckBox _speedCheckbox2;
        private CheckBox _speedCheckbox1;
        private CheckBox _speedCheckbox0;
        private SceneObject _scrollBarContainer;
        private BitmapTextSceneObject _titleText;
        private Button _closeBtn;
        public Action CloseCommand;
        private Button _resetBtn;
        public Action ResetCommand;
        private SceneObject _placeItem;
                /// <summary>
                /// These are labels found inside each speed check box and inside the reset button.
                /// The close button has no label field.
                /// </summary>
                private BitmapTextSceneObject _speedCheckbox3BtnName;
                private BitmapTextSceneObject _speedCheckbox2BtnName;
                private BitmapTextSceneObject _speedCheckbox1BtnName;
                private BitmapTextSceneObject _speedCheckbox0BtnName;
                private BitmapTextSceneObject _resetBtnBtnName;

        /*DataModelStart*/
        public ServicePopupModel DataModel;

        /*DataModelEnd*/
        /*GenDeclareEnd*/

        public ServicePopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager) {
        }
        //==============================================
        protected override void InitializeComponents() {
            /*GenInitSceneStart*/
            _speedCheckbox3  = _sceneObject .FindById<CheckBox>("SpeedCheckbox3"          );
            // Every widget in this block is searched for from the root scene object. Only the
            // BtnName lookups further down start from a widget.
            _speedCheckbox2  = _sceneObject .FindById<CheckBox>("SpeedCheckbox2"          );
            _speedCheckbox1  = _sceneObject .FindById<CheckBox>("SpeedCheckbox1"          );
            _speedCheckbox0  = _sceneObject .FindById<CheckBox>("SpeedCheckbox0"          );
            _scrollBarContainer = _sceneObject.FindById<SceneObject>("ScrollBarContainer" );
            _titleText       = _sceneObject .FindById<BitmapTextSceneObject>("TitleText"   );
            _closeBtn        = _sceneObject .FindById<Button>("CloseBtn"                   );
            _closeBtn.Clicked += () => {
                if (CloseCommand != null) CloseCommand();
            };
            _resetBtn        = _sceneObject .FindById<Button>("ResetBtn"                   );
            // As with close, the reset lambda reads ResetCommand at click time, so a null delegate
            // turns the click into a no-op.
            _resetBtn.Clicked += () => {
                if (ResetCommand != null) ResetCommand();
            };
            _placeItem       = _sceneObject .FindById<SceneObject>("PlaceItem"             );
            // The same id BtnName is reached separately in each widget because each search starts
            // from that widget. These lines must therefore follow the lookups of the widgets they
            // search.
            _speedCheckbox3BtnName = _speedCheckbox3.FindById<BitmapTextSceneObject>("BtnName");
            _speedCheckbox2BtnName = _speedCheckbox2.FindById<BitmapTextSceneObject>("BtnName");
            _speedCheckbox1BtnName = _speedCheckbox1.FindById<BitmapTextSceneObject>("BtnName");
            _speedCheckbox0BtnName = _speedCheckbox0.FindById<BitmapTextSceneObject>("BtnName");
            _resetBtnBtnName       = _resetBtn      .FindById<BitmapTextSceneObject>("BtnName");

            /*DataModelInitStart*/
            DataModel = new ServicePopupModel(this);

            /*DataModelInitEnd*/
            /*GenInitSceneEnd*/
            /*InitEnd*/

            base.InitializeComponents();
        }
        //==============================================
        /*GenFuncStart*/
        public void SpeedCheckbox3_Disabled() {
            // Each speed check box has its own Disabled and Up pair. Each method targets only that
            // check box's state machine, so disabling one leaves the other three as they were.
            _speedCheckbox3.StateMachine.SendEvent(new ParamEvent<string>("disabled"));
        }

        public void SpeedCheckbox3_Up() {
            _speedCheckbox3.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void SpeedCheckbox2_Disabled() {
            _speedCheckbox2.StateMachine.SendEvent(new ParamEvent<string>("disabled"));
        }

        public void SpeedCheckbox2_Up() {
            _speedCheckbox2.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void SpeedCheckbox1_Disabled() {
            _speedCheckbox1.StateMachine.SendEvent(new ParamEvent<string>("disabled"));
        }

        public void SpeedCheckbox1_Up() {
            _speedCheckbox1.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void SpeedCheckbox0_Disabled() {
            _speedCheckbox0.StateMachine.SendEvent(new ParamEvent<string>("disabled"));
        }

        public void SpeedCheckbox0_Up() {
            _speedCheckbox0.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        /// <summary>
        /// hide is sent to the close button alone, and no method in this class hides the reset
        /// button.
        /// </summary>
        public void CloseBtn_Hide() {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }

        public void CloseBtn_Up() {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        /*GenFuncEnd*/
        /*FuncStart*//*FuncEnd*/
        public class ServicePopupModel: Model
        {
        /*GenDModelStart*/
        	public string Name3
        	{
        		// Name3, Name2, Name1, Name0 and Name keep no field of their own. Each one reads
        		// and writes the base Model under its own key.
        		get { return Get(Name3Key); }
        		set { Set(Name3Key, value); }
        	}
        	public string Name2
        	{
        		get { return Get(Name2Key); }
        		set { Set(Name2Key, value); }
        	}
        	public string Name1
        	{
        		get { return Get(Name1Key); }
        		set { Set(Name1Key, value); }
        	}
        	public string Name0
        	{
        		get { return Get(Name0Key); }
        		set { Set(Name0Key, value); }
        	}
        	public string Name
        	{
        		get { return Get(NameKey); }
        		set { Set(NameKey, value); }
        	}

        	/// <summary>
        	/// Each key is the property name wrapped in braces. Two properties sharing one key
        	/// would read and write the same entry, so the five keys must stay distinct.
        	/// </summary>
        	private static readonly string Name3Key = "{Name3}";
        	private static readonly string Name2Key = "{Name2}";
        	private static readonly string Name1Key = "{Name1}";
        	private static readonly string Name0Key = "{Name0}";
        	private static readonly string NameKey = "{Name}";
        /*GenDModelEnd*/
            public ServicePopupModel(ServicePopup sceneObject) : base(sceneObject)
            {
            }
            /*DModelFuncStart*//*DModelFuncEnd*/
        }
    }
}
