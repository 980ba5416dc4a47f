//DesigneGenerated file - do not modify

using System;
using SF.Common.UI;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Events;
using Evtero;
using XLog;
namespace UI.Common
{
    /// <summary>
    /// Binds a popup scene loaded from the resource path to close, connect and why-connect buttons
    /// plus a title background and title text. InitializeComponents looks each element up by id in
    /// the root scene object and stores it. It also hooks each button's Clicked event to the
    /// matching public Action field. The remaining methods push named string events into the
    /// buttons' state machines and dereference the private fields, so they work only after
    /// InitializeComponents has filled them.
    /// </summary>
    [SceneResource("UI/Common/sceneFBConnectAlmostThere@.object", ScreenConstructor.UpdateUI)]
    public class FBConnectAlmostThere : UIControl
    {
        private Button _closeBtn;
        public System.Action CloseCommand;
        private Button _connectBtn;
        public System.Action ConnectCommand;
        private Button _whyConnectBtn;
        public System.Action WhyconnectCommand;
        private NinePatchSceneObject _titleBg;
        private BitmapTextSceneObject _titleTxt;
        public FBConnectAlmostThere(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }
        protected override void InitializeComponents ()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // The handler reads CloseCommand when the click happens, not when it is hooked, so the
            // command can be assigned or replaced later; with no command assigned the click does
            // nothing.
            _closeBtn.Clicked += () => { if (CloseCommand != null) CloseCommand(); };
            _connectBtn = _sceneObject.FindById<Button>("ConnectBtn");
            _connectBtn.Clicked += () => { if (ConnectCommand != null) ConnectCommand(); };
            _whyConnectBtn = _sceneObject.FindById<Button>("WhyConnectBtn");
            _whyConnectBtn.Clicked += () => { if (WhyconnectCommand != null) WhyconnectCommand(); };
            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            _titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            // The base initialization is called last, after every field here has been assigned.
            base.InitializeComponents ();
        }
        public void CloseBtn_Up()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        /// <summary>
        /// Sends "dis" rather than "up"; only the close and why-connect buttons get this sender,
        /// while the connect button has only an "up" one.
        /// </summary>
        public void CloseBtn_Dis()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        public void ConnectBtn_Up()
        {
            _connectBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void WhyConnectBtn_Up()
        {
            _whyConnectBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void WhyConnectBtn_Dis()
        {
            _whyConnectBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
    }
}
