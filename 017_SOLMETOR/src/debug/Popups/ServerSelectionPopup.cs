/*
 * Binds the server selection popup scene. InitializeComponents resolves the item placeholder, the
 * title, the main and close buttons, and the label inside the main button. It forwards each
 * button's clicks to a public command delegate, then creates a ServerSelectionPopupModel bound to
 * this control. The nested model exposes one Name string stored through the base Model under a
 * fixed key. CloseBtn_Hide and CloseBtn_Up send string events to the close button's state machine.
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

    /*SceneModelStart*/[SceneResource("debug/Popups/sceneServerSelectionPopup.object", ScreenConstructor.ByResource/*choice from scene resources start*/)]/*SceneModelEnd*/
    public class ServerSelectionPopup: UIControl {
        /*GenDeclareStart*/
        private SceneObject _placeForItem;
        private BitmapTextSceneObject _titleText;
        private Button _mainButton;
        public Action MainbuttonCommand;
        private Button _closeBtn;
        public Action CloseCommand;
        private BitmapTextSceneObject _btnName;

        /*DataModelStart*/
        public ServerSelectionPopupModel DataModel;

        /*DataModelEnd*/
        /*GenDeclareEnd*/

        public ServerSelectionPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager) {
            /*CtorStart*//*CtorEnd*/
        }
        //==============================================
        protected override void InitializeComponents() {
            /*GenInitSceneStart*/
            _placeForItem    = _sceneObject .FindById<SceneObject>("PlaceForItem"          );
            _titleText       = _sceneObject .FindById<BitmapTextSceneObject>("TitleText"   );
            _mainButton      = _sceneObject .FindById<Button>("MainButton"                 );
            // MainbuttonCommand is read on each click, so it can be assigned after initialization.
            // While it is null, a click is ignored.
            _mainButton.Clicked += () => {
                if (MainbuttonCommand != null) MainbuttonCommand();
            };
            _closeBtn        = _sceneObject .FindById<Button>("CloseBtn"                   );
            _closeBtn.Clicked += () => {
                if (CloseCommand != null) CloseCommand();
            };
            // BtnName is searched for inside the main button, so _mainButton must be found before
            // this line.
            _btnName         = _mainButton  .FindById<BitmapTextSceneObject>("BtnName"     );

            /*DataModelInitStart*/
            DataModel = new ServerSelectionPopupModel(this);

            /*DataModelInitEnd*/
            /*GenInitSceneEnd*/
            /*InitEnd*/

            base.InitializeComponents();
        }
        /*GenFuncStart*/
        public void CloseBtn_Hide() {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }

        public void CloseBtn_Up() {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        /*GenFuncEnd*/
        /*FuncStart*//*FuncEnd*/
        public class ServerSelectionPopupModel: Model
        {
        /*GenDModelStart*/
        	public string Name
        	{
        		// The property has no backing field. Get and Set store the value in the base Model
        		// under NameKey, and this property only reads and writes that entry.
        		get { return Get(NameKey); }
        		set { Set(NameKey, value); }
        	}

        	/// <summary>
        	/// The key is static and readonly, so every model instance uses the same string. Get
        	/// and Set must both pass it for the property to read back what it wrote.
        	/// </summary>
        	private static readonly string NameKey = "{Name}";
        /*GenDModelEnd*/
            public ServerSelectionPopupModel(ServerSelectionPopup sceneObject) : base(sceneObject)
            {
            }
            /*DModelFuncStart*//*DModelFuncEnd*/
        }
    }
}
