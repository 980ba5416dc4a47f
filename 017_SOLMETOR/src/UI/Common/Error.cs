namespace UI.Common
{
    using System;

    using Evtero.Content;
    using Evtero.Events;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;

    using SF.Common.UI;

    /// <summary>
    /// Error class
    /// </summary>
    [SceneResource(Path = "UI/Common/sceneError@.object")]
    public class Error : UIControl
    {
        /// <summary>
        /// _closeBtn field
        /// </summary>
        private Button _closeBtn;

        /// <summary>
        /// CloseCommand field
        /// </summary>
        public Action CloseCommand;

        /// <summary>
        /// _mode field
        /// </summary>
        private SceneObject _mode;

        /// <summary>
        /// _okBtn field
        /// </summary>
        private Button _okBtn;

        /// <summary>
        /// OkCommand field
        /// </summary>
        public Action OkCommand;

        /// <summary>
        /// _titleBg field
        /// </summary>
        private NinePatchSceneObject _titleBg;

        /// <summary>
        /// _titleTxt field
        /// </summary>
        private BitmapTextSceneObject _titleTxt;

        /// <summary>
        /// _btnBg field
        /// </summary>
        private NinePatchSceneObject _btnBg;

        /// <summary>
        /// Initializes a new instance of the  Error class
        /// </summary>
        /// <param name="rootSceneObject"> rootSceneObject parameter</param>
        /// <param name="contentManager"> contentManager parameter</param>
        public Error(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        /// <inheritdoc/>
        protected override void InitializeComponents()
        {
            // Unlike the other dialogs, the title nodes here are found under Mode, so Mode must be
            // looked up before them.
            this._closeBtn = this._sceneObject.FindById<Button>("CloseBtn");
            this._closeBtn.Clicked += () =>
                {
                    if (this.CloseCommand != null)
                    {
                        this.CloseCommand();
                    }
                };
            // Mode is looked up before the title lookups below, which search inside it.
            this._mode = this._sceneObject.FindById<SceneObject>("Mode");
            // The OK button raises OkCommand only when one is assigned.
            this._okBtn = this._sceneObject.FindById<Button>("OkBtn");
            this._okBtn.Clicked += () =>
                {
                    if (this.OkCommand != null)
                    {
                        this.OkCommand();
                    }
                };
            // Searching inside Mode means the title nodes are the ones held in that node.
            this._titleBg = this._mode.FindById<NinePatchSceneObject>("TitleBg");
            this._titleTxt = this._mode.FindById<BitmapTextSceneObject>("TitleTxt");
            // BtnBg is searched inside the OK button.
            this._btnBg = this._okBtn.FindById<NinePatchSceneObject>("BtnBg");

            // Base initialization runs after all lookups.
            base.InitializeComponents();
        }

        /// <summary>
        /// Send event to _closeBtn
        /// </summary>
        public void CloseBtn_Up()
        {
            this._closeBtn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }

        /// <summary>
        /// Send event to _closeBtn
        /// </summary>
        public void CloseBtn_Dis()
        {
            this._closeBtn.StateMachine.SendEvent(new ParamEvent<string>(@"dis"));
        }

        /// <summary>
        /// Send event to _mode
        /// </summary>
        public void Mode_Mode0()
        {
            // Mode events each select one state of the Mode node; each name must exist in its
            // state machine.
            this._mode.StateMachine.SendEvent(new ParamEvent<string>(@"mode0"));
        }

        /// <summary>
        /// Send event to _mode
        /// </summary>
        public void Mode_Mode1()
        {
            this._mode.StateMachine.SendEvent(new ParamEvent<string>(@"mode1"));
        }

        /// <summary>
        /// Send event to _mode
        /// </summary>
        public void Mode_Mode2()
        {
            this._mode.StateMachine.SendEvent(new ParamEvent<string>(@"mode2"));
        }

        /// <summary>
        /// Send event to _mode
        /// </summary>
        public void Mode_MultiplePlatforms()
        {
            // "multiple_platforms" is sent to the same Mode state machine as the numbered modes.
            this._mode.StateMachine.SendEvent(new ParamEvent<string>(@"multiple_platforms"));
        }

        /// <summary>
        /// Send event to _mode
        /// </summary>
        public void Mode_Mode3()
        {
            this._mode.StateMachine.SendEvent(new ParamEvent<string>(@"mode3"));
        }

        /// <summary>
        /// Send event to _okBtn
        /// </summary>
        public void OkBtn_Up()
        {
            this._okBtn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }

        /// <summary>
        /// Send event to _okBtn
        /// </summary>
        public void OkBtn_UpReload()
        {
            // The OK button's "up" variants match those of the connection lost dialog.
            this._okBtn.StateMachine.SendEvent(new ParamEvent<string>(@"up_reload"));
        }

        /// <summary>
        /// Send event to _okBtn
        /// </summary>
        public void OkBtn_UpLobby()
        {
            this._okBtn.StateMachine.SendEvent(new ParamEvent<string>(@"up_lobby"));
        }

        /// <summary>
        /// Send event to _okBtn
        /// </summary>
        public void OkBtn_UpGreat()
        {
            this._okBtn.StateMachine.SendEvent(new ParamEvent<string>(@"up_great"));
        }
    }
}
