//DesigneGenerated file - do not modify

using System;
using SF.Common.UI;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Events;
using SOLMETOR.Resources.Core;
using Evtero;
using XLog;
namespace UI.Common
{
    /// <summary>
    /// Binds a friend-installation popup scene with close and collect buttons, a TtfTextSceneObject
    /// name field, an avatar slot, a prize text and a title, and exposes a model for the prize
    /// value. InitializeComponents resolves each element from the root, except the collect button's
    /// background, which is searched inside that button. It wires both buttons' clicks to
    /// CloseCommand and CollectCommand and creates the model last, before the base call. The
    /// remaining methods send up or dis events to the buttons' state machines.
    /// </summary>
    [SceneResource("UI/Common/sceneFriendInstallation@.object", ScreenConstructor.UpdateUI)]
    public class FriendInstallation : UIControl
    {
        private Button _closeBtn;
        public System.Action CloseCommand;
        private TtfTextSceneObject _nameTxt;
        private SceneObject _userAva;
        private NinePatchSceneObject _titleBg;
        private Button _collectBtn;
        public System.Action CollectCommand;
        private BitmapTextSceneObject _prizeText;
        private BitmapTextSceneObject _titleTxt;
        private NinePatchSceneObject _btnBg;
        public FriendInstallationModel DataModel;
        public FriendInstallation(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }
        protected override void InitializeComponents ()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _closeBtn.Clicked += () => { if (CloseCommand != null) CloseCommand(); };
            _nameTxt = _sceneObject.FindById<TtfTextSceneObject>("NameTxt");
            _userAva = _sceneObject.FindById<SceneObject>("UserAva");
            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            _collectBtn = _sceneObject.FindById<Button>("CollectBtn");
            // The handler reads CollectCommand at click time, so a command assigned after
            // initialization is used and a null one makes the click do nothing.
            _collectBtn.Clicked += () => { if (CollectCommand != null) CollectCommand(); };
            _prizeText = _sceneObject.FindById<BitmapTextSceneObject>("PrizeText");
            _titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            // Must follow the _collectBtn assignment because the search starts at that button.
            _btnBg = _collectBtn.FindById<NinePatchSceneObject>("BtnBg");

            // DataModel is null until this line runs, so the prize cannot be set through it
            // earlier.
            DataModel = new FriendInstallationModel(this);
            base.InitializeComponents ();
        }
        public void CloseBtn_Up()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void CloseBtn_Dis()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        /// <summary>
        /// The collect button has an up sender only, while the close button also has a dis one.
        /// </summary>
        public void CollectBtn_Up()
        {
            _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public class FriendInstallationModel : Model
        {            
            public FriendInstallationModel(FriendInstallation sceneObject) : base(sceneObject)
            {
            }
            /// <summary>
            /// Prize passes straight through to the base Model's Get and Set under the "{Prize}"
            /// key; the property holds no state of its own.
            /// </summary>
            public string Prize
            {
                get { return Get(PrizeKey); }
                set { Set(PrizeKey, value); }
            }
            
            static private readonly string PrizeKey ="{Prize}";
        }
    }
}
