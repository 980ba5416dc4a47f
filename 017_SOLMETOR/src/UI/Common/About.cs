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
    /// About class
    /// </summary>
    [SceneResource(Path = "UI/Common/sceneAbout@.object")]
    public class About : UIControl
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
        /// _titleBg field
        /// </summary>
        private NinePatchSceneObject _titleBg;

        /// <summary>
        /// _customerSupportBtn field
        /// </summary>
        private Button _customerSupportBtn;

        /// <summary>
        /// CustomersupportCommand field
        /// </summary>
        public Action CustomersupportCommand;

        /// <summary>
        /// _versionText field
        /// </summary>
        private BitmapTextSceneObject _versionText;

        /// <summary>
        /// _telraniaBtn field
        /// </summary>
        private Button _telraniaBtn;

        /// <summary>
        /// TelraniaCommand field
        /// </summary>
        public Action TelraniaCommand;

        /// <summary>
        /// _titleTxt field
        /// </summary>
        private BitmapTextSceneObject _titleTxt;

        /// <summary>
        /// _termsOfServiceBtn field
        /// </summary>
        private Button _termsOfServiceBtn;

        /// <summary>
        /// TermsofserviceCommand field
        /// </summary>
        public Action TermsofserviceCommand;

        /// <summary>
        /// _privacyPolicyBtn field
        /// </summary>
        private Button _privacyPolicyBtn;

        /// <summary>
        /// PrivacypolicyCommand field
        /// </summary>
        public Action PrivacypolicyCommand;

        /// <summary>
        /// _btnBg field
        /// </summary>
        private NinePatchSceneObject _btnBg;

        /// <summary>
        /// _btnName field
        /// </summary>
        private BitmapTextSceneObject _btnName;

        /// <summary>
        /// DataModel field
        /// </summary>
        public AboutModel DataModel;

        /// <summary>
        /// Initializes a new instance of the  About class
        /// </summary>
        /// <param name="rootSceneObject"> rootSceneObject parameter</param>
        /// <param name="contentManager"> contentManager parameter</param>
        public About(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        /// <inheritdoc/>
        protected override void InitializeComponents()
        {
            // Every lookup runs against the loaded scene, so each id here must match a node in the
            // scene resource or the widget is left unset.
            this._closeBtn = this._sceneObject.FindById<Button>("CloseBtn");
            // A click with no command assigned does nothing; the command is read at click time, so
            // it may be assigned or replaced after initialization.
            this._closeBtn.Clicked += () =>
                {
                    if (this.CloseCommand != null)
                    {
                        this.CloseCommand();
                    }
                };
            // Title background and text are looked up from the root scene object so that later
            // code can reach them.
            this._titleBg = this._sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            // Besides raising its own command, this button is also the parent searched for BtnBg
            // and BtnName further down.
            this._customerSupportBtn = this._sceneObject.FindById<Button>("CustomerSupportBtn");
            this._customerSupportBtn.Clicked += () =>
                {
                    if (this.CustomersupportCommand != null)
                    {
                        this.CustomersupportCommand();
                    }
                };
            // The version text node is looked up here; its displayed value is driven by the
            // Version key of the data model.
            this._versionText = this._sceneObject.FindById<BitmapTextSceneObject>("VersionText");
            // This button follows the same null-checked command pattern as the others.
            this._telraniaBtn = this._sceneObject.FindById<Button>("TelraniaBtn");
            this._telraniaBtn.Clicked += () =>
                {
                    if (this.TelraniaCommand != null)
                    {
                        this.TelraniaCommand();
                    }
                };
            this._titleTxt = this._sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            // Terms of service and privacy policy buttons each raise their own command and nothing
            // else.
            this._termsOfServiceBtn = this._sceneObject.FindById<Button>("TermsOfServiceBtn");
            this._termsOfServiceBtn.Clicked += () =>
                {
                    if (this.TermsofserviceCommand != null)
                    {
                        this.TermsofserviceCommand();
                    }
                };
            this._privacyPolicyBtn = this._sceneObject.FindById<Button>("PrivacyPolicyBtn");
            this._privacyPolicyBtn.Clicked += () =>
                {
                    if (this.PrivacypolicyCommand != null)
                    {
                        this.PrivacypolicyCommand();
                    }
                };
            // These two lookups search inside the customer support button, not the root, so they
            // find that button's own background and label.
            this._btnBg = this._customerSupportBtn.FindById<NinePatchSceneObject>("BtnBg");
            this._btnName = this._customerSupportBtn.FindById<BitmapTextSceneObject>("BtnName");
            // The model is created only after every lookup above has run, and before the base
            // initialization.
            this.DataModel = new AboutModel(this);

            // Base initialization runs last, once all fields and the model are assigned.
            base.InitializeComponents();
        }

        /// <summary>
        /// Send event to _closeBtn
        /// </summary>
        public void CloseBtn_Up()
        {
            // The event name must match a state transition defined in the button's state machine
            // in the scene resource.
            this._closeBtn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }

        /// <summary>
        /// Send event to _closeBtn
        /// </summary>
        public void CloseBtn_Dis()
        {
            // Sends the "dis" event; only the close and Telrania buttons expose this event here.
            this._closeBtn.StateMachine.SendEvent(new ParamEvent<string>(@"dis"));
        }

        /// <summary>
        /// Send event to _customerSupportBtn
        /// </summary>
        public void CustomerSupportBtn_Up()
        {
            this._customerSupportBtn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }

        /// <summary>
        /// Send event to _telraniaBtn
        /// </summary>
        public void TelraniaBtn_Up()
        {
            this._telraniaBtn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }

        /// <summary>
        /// Send event to _telraniaBtn
        /// </summary>
        public void TelraniaBtn_Dis()
        {
            this._telraniaBtn.StateMachine.SendEvent(new ParamEvent<string>(@"dis"));
        }

        /// <summary>
        /// Send event to _termsOfServiceBtn
        /// </summary>
        public void TermsOfServiceBtn_Up()
        {
            this._termsOfServiceBtn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }

        /// <summary>
        /// Send event to _privacyPolicyBtn
        /// </summary>
        public void PrivacyPolicyBtn_Up()
        {
            this._privacyPolicyBtn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }

        /// <summary>
        /// AboutModel class
        /// </summary>
        public class AboutModel : Model
        {
            /// <summary>
            /// VersionKey field
            /// </summary>
            private static readonly string VersionKey = @"{Version}";

            /// <summary>
            /// Initializes a new instance of the  AboutModel class
            /// </summary>
            /// <param name="sceneObject"> sceneObject parameter</param>
            public AboutModel(About sceneObject)
                : base(sceneObject)
            {
            }

            /// <summary>
            /// Version property
            /// </summary>
            public string Version
            {
                get
                {
                    // Reads the value stored under the "{Version}" key in the model.
                    return this.Get(VersionKey);
                }

                set
                {
                    // Stores the value under the same key the getter reads, so a set is seen by
                    // the next get.
                    this.Set(VersionKey, value);
                }
            }
        }
    }
}
