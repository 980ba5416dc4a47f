namespace UI.Common
{
    using System;

    using SOLMETOR.Resources.Core;

    using Evtero.Content;
    using Evtero.Events;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;

    using SF.Common.UI;

    /// <summary>
    /// ConnectionLost class
    /// </summary>
    [SceneResource(Path = "UI/Common/sceneConnectionLost@.object")]
    public class ConnectionLost : UIControl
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
        /// _okBtn field
        /// </summary>
        private Button _okBtn;

        /// <summary>
        /// OkCommand field
        /// </summary>
        public Action OkCommand;

        /// <summary>
        /// _line0 field
        /// </summary>
        private BitmapTextSceneObject _line0;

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
        /// DataModel field
        /// </summary>
        public ConnectionLostModel DataModel;

        /// <summary>
        /// Initializes a new instance of the  ConnectionLost class
        /// </summary>
        /// <param name="rootSceneObject"> rootSceneObject parameter</param>
        /// <param name="contentManager"> contentManager parameter</param>
        public ConnectionLost(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        /// <inheritdoc/>
        protected override void InitializeComponents()
        {
            // Close and OK each raise their own command, and a missing command makes the click do
            // nothing.
            this._closeBtn = this._sceneObject.FindById<Button>("CloseBtn");
            this._closeBtn.Clicked += () =>
                {
                    if (this.CloseCommand != null)
                    {
                        this.CloseCommand();
                    }
                };
            this._okBtn = this._sceneObject.FindById<Button>("OkBtn");
            this._okBtn.Clicked += () =>
                {
                    if (this.OkCommand != null)
                    {
                        this.OkCommand();
                    }
                };
            // Line0 and the title nodes are looked up from the root so that later code can reach
            // them.
            this._line0 = this._sceneObject.FindById<BitmapTextSceneObject>("Line0");
            this._titleBg = this._sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            this._titleTxt = this._sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            // BtnBg is searched inside the OK button, not the root.
            this._btnBg = this._okBtn.FindById<NinePatchSceneObject>("BtnBg");
            // The model is created after the lookups and before base initialization.
            this.DataModel = new ConnectionLostModel(this);

            // Base initialization runs last.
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
            // The OK button has several "up" variants; each name must match a state in the
            // button's state machine.
            this._okBtn.StateMachine.SendEvent(new ParamEvent<string>(@"up_reload"));
        }

        /// <summary>
        /// Send event to _okBtn
        /// </summary>
        public void OkBtn_UpLobby()
        {
            // "up_lobby" is one more of the OK button's "up" variants.
            this._okBtn.StateMachine.SendEvent(new ParamEvent<string>(@"up_lobby"));
        }

        /// <summary>
        /// Send event to _okBtn
        /// </summary>
        public void OkBtn_UpGreat()
        {
            // "up_great" is the last of the OK button's "up" variants.
            this._okBtn.StateMachine.SendEvent(new ParamEvent<string>(@"up_great"));
        }

        /// <summary>
        /// ConnectionLostModel class
        /// </summary>
        public class ConnectionLostModel : Model
        {
            /// <summary>
            /// GameNameKey field
            /// </summary>
            private static readonly string GameNameKey = @"{GameName}";

            /// <summary>
            /// Initializes a new instance of the  ConnectionLostModel class
            /// </summary>
            /// <param name="sceneObject"> sceneObject parameter</param>
            public ConnectionLostModel(ConnectionLost sceneObject)
                : base(sceneObject)
            {
            }

            /// <summary>
            /// GameName property
            /// </summary>
            public string GameName
            {
                get
                {
                    // Reads the value stored under the "{GameName}" key.
                    return this.Get(GameNameKey);
                }

                set
                {
                    // Stores the value under the same key the getter reads.
                    this.Set(GameNameKey, value);
                }
            }
        }
    }
}
