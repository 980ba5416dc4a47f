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
    /// Binds a reminder popup scene to a close button outside a Mode container. Inside that
    /// container it binds a title background and text, two text lines, and connect and why-connect
    /// buttons. InitializeComponents resolves the close button from the root, then resolves
    /// everything else through the Mode object, and wires each button's Clicked event to a public
    /// Action field. Mode_Mode0, Mode_Mode1 and Mode_Mode2 switch the container's state machine,
    /// while the other methods set the up or dis state of single buttons.
    /// </summary>
    [SceneResource("UI/Common/sceneFBConnectReminder@.object", ScreenConstructor.UpdateUI)]
    public class FBConnectReminder : UIControl
    {
        private Button _closeBtn;
        public System.Action CloseCommand;
        private SceneObject _mode;
        private NinePatchSceneObject _titleBg;
        private BitmapTextSceneObject _line0;
        private BitmapTextSceneObject _tf_text;
        private Button _whyConnectBtn;
        public System.Action WhyconnectCommand;
        private Button _connectBtn;
        public System.Action ConnectCommand;
        private BitmapTextSceneObject _titleTxt;
        public FBConnectReminder(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }
        protected override void InitializeComponents ()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _closeBtn.Clicked += () => { if (CloseCommand != null) CloseCommand(); };
            // Mode must be stored before the next six lookups, which search inside it rather than
            // the whole scene, so ids such as TitleBg are resolved only under this container.
            _mode = _sceneObject.FindById<SceneObject>("Mode");
            _titleBg = _mode.FindById<NinePatchSceneObject>("TitleBg");
            _line0 = _mode.FindById<BitmapTextSceneObject>("Line0");
            _tf_text = _mode.FindById<BitmapTextSceneObject>("tf_text");
            _whyConnectBtn = _mode.FindById<Button>("WhyConnectBtn");
            // As with the close button, the command field is read at click time and a null command
            // makes the click a no-op.
            _whyConnectBtn.Clicked += () => { if (WhyconnectCommand != null) WhyconnectCommand(); };
            _connectBtn = _mode.FindById<Button>("ConnectBtn");
            _connectBtn.Clicked += () => { if (ConnectCommand != null) ConnectCommand(); };
            _titleTxt = _mode.FindById<BitmapTextSceneObject>("TitleTxt");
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
        /// The three mode senders differ only in the event name: mode0, mode1 or mode2 goes to the
        /// Mode container's state machine, not to any one button.
        /// </summary>
        public void Mode_Mode0()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("mode0"));
        }
        public void Mode_Mode1()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("mode1"));
        }
        public void Mode_Mode2()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("mode2"));
        }
        /// <summary>
        /// Despite the Mode_ prefix, this sends "up" to the why-connect button's own state machine,
        /// not to the container's.
        /// </summary>
        public void Mode_WhyConnectBtn_Up()
        {
            _whyConnectBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void Mode_WhyConnectBtn_Dis()
        {
            _whyConnectBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        /// <summary>
        /// The connect button has only this up sender and no dis one.
        /// </summary>
        public void Mode_ConnectBtn_Up()
        {
            _connectBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
    }
}
