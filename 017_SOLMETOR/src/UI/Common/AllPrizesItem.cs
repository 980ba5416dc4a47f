namespace UI.Common
{
    using SOLMETOR.Resources.Core;

    using Evtero.Content;
    using Evtero.Events;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;

    using SF.Common.UI;

    /// <summary>
    /// AllPrizesItem class
    /// </summary>
    [SceneResource(Path = "UI/Common/sceneAllPrizesItem.object")]
    public class AllPrizesItem : UIControl
    {
        /// <summary>
        /// _bg field
        /// </summary>
        private SceneObject _bg;

        /// <summary>
        /// _userPlaceText field
        /// </summary>
        private BitmapTextSceneObject _userPlaceText;

        /// <summary>
        /// _userPrizeText field
        /// </summary>
        private BitmapTextSceneObject _userPrizeText;

        /// <summary>
        /// DataModel field
        /// </summary>
        public AllPrizesItemModel DataModel;

        /// <summary>
        /// Initializes a new instance of the  AllPrizesItem class
        /// </summary>
        /// <param name="rootSceneObject"> rootSceneObject parameter</param>
        /// <param name="contentManager"> contentManager parameter</param>
        public AllPrizesItem(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        /// <inheritdoc/>
        protected override void InitializeComponents()
        {
            // Bg is looked up as a plain SceneObject because only its state machine is used,
            // through Bg_Hide and Bg_Show.
            this._bg = this._sceneObject.FindById<SceneObject>("Bg");
            this._userPlaceText = this._sceneObject.FindById<BitmapTextSceneObject>("UserPlaceText");
            this._userPrizeText = this._sceneObject.FindById<BitmapTextSceneObject>("UserPrizeText");
            // The model is created after the text lookups and before base initialization.
            this.DataModel = new AllPrizesItemModel(this);

            // Base initialization runs after all fields are assigned.
            base.InitializeComponents();
        }

        /// <summary>
        /// Send event to _bg
        /// </summary>
        public void Bg_Hide()
        {
            // Hide and show are separate events; calling one does not toggle the other, so the
            // caller picks the state.
            this._bg.StateMachine.SendEvent(new ParamEvent<string>(@"hide"));
        }

        /// <summary>
        /// Send event to _bg
        /// </summary>
        public void Bg_Show()
        {
            this._bg.StateMachine.SendEvent(new ParamEvent<string>(@"show"));
        }

        /// <summary>
        /// AllPrizesItemModel class
        /// </summary>
        public class AllPrizesItemModel : Model
        {
            /// <summary>
            /// UserPlaceKey field
            /// </summary>
            private static readonly string UserPlaceKey = @"{UserPlace}";

            /// <summary>
            /// UserPrizeKey field
            /// </summary>
            private static readonly string UserPrizeKey = @"{UserPrize}";

            /// <summary>
            /// Initializes a new instance of the  AllPrizesItemModel class
            /// </summary>
            /// <param name="sceneObject"> sceneObject parameter</param>
            public AllPrizesItemModel(AllPrizesItem sceneObject)
                : base(sceneObject)
            {
            }

            /// <summary>
            /// UserPlace property
            /// </summary>
            public string UserPlace
            {
                get
                {
                    // Place and prize are kept as strings under their own keys, so any formatting
                    // is up to the caller.
                    return this.Get(UserPlaceKey);
                }

                set
                {
                    // Setting the place writes only the "{UserPlace}" key and leaves the prize
                    // untouched.
                    this.Set(UserPlaceKey, value);
                }
            }

            /// <summary>
            /// UserPrize property
            /// </summary>
            public string UserPrize
            {
                get
                {
                    return this.Get(UserPrizeKey);
                }

                set
                {
                    // Setting the prize writes only the "{UserPrize}" key.
                    this.Set(UserPrizeKey, value);
                }
            }
        }
    }
}
