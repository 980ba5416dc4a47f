/*
 * Binds the buttons and title nodes of the scene resource named in the attribute, and forwards
 * each button click to its public Action through Emit. CloseBtn_Up, CloseBtn_Dis and ConnectBtn_Up
 * set button states by sending an "up" or "dis" event to the button's state machine.
 */
namespace UI.Common
{
    using System;
    using SOLMETOR.Resources.Core;
    using Evtero.Content;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;
    using SF.Common.UI;
    using SF.Common.Utils;
    /// <summary>
    /// The path in this attribute, not the class name, decides which scene file backs the control.
    /// </summary>
    [SceneResource(@"UI/Common/sceneWhyConnect@.object", SF.Common.UI.ScreenConstructor.SceneControl)]
    public class WhyConnect : UIControl
    {
        private Button _closeBtn;

        public Action CloseCommand;

        private Button _connectBtn;

        public Action ConnectCommand;

        private NinePatchSceneObject _titleBg;

        private BitmapTextSceneObject _titleTxt;

        public WhyConnect(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // The handlers read CloseCommand and ConnectCommand when clicked, so both can be
            // assigned after initialization.
            _closeBtn.Clicked += () => CloseCommand.Emit();
            _connectBtn = _sceneObject.FindById<Button>("ConnectBtn");
            _connectBtn.Clicked += () => ConnectCommand.Emit();
            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            _titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            base.InitializeComponents();
        }

        public void CloseBtn_Up()
        {
            _closeBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
        }

        /// <summary>
        /// Of the two buttons, only the close button is given a "dis" event here.
        /// </summary>
        public void CloseBtn_Dis()
        {
            _closeBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("dis"));
        }

        public void ConnectBtn_Up()
        {
            _connectBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
        }
    }
}
