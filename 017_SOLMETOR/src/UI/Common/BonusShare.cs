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
    /// BonusShare class
    /// </summary>
    [SceneResource(Path = "UI/Common/sceneBonusShare@.object")]
    public class BonusShare : UIControl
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
        /// _shareBtn field
        /// </summary>
        private Button _shareBtn;

        /// <summary>
        /// ShareCommand field
        /// </summary>
        public Action ShareCommand;

        /// <summary>
        /// _titleBg field
        /// </summary>
        private NinePatchSceneObject _titleBg;

        /// <summary>
        /// _titleTxt field
        /// </summary>
        private BitmapTextSceneObject _titleTxt;

        /// <summary>
        /// _iconPlace field
        /// </summary>
        private SceneObject _iconPlace;

        /// <summary>
        /// _btnBg field
        /// </summary>
        private NinePatchSceneObject _btnBg;

        /// <summary>
        /// Initializes a new instance of the  BonusShare class
        /// </summary>
        /// <param name="rootSceneObject"> rootSceneObject parameter</param>
        /// <param name="contentManager"> contentManager parameter</param>
        public BonusShare(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        /// <inheritdoc/>
        protected override void InitializeComponents()
        {
            // Close and share buttons each raise their own command, and only when one is assigned.
            this._closeBtn = this._sceneObject.FindById<Button>("CloseBtn");
            this._closeBtn.Clicked += () =>
                {
                    if (this.CloseCommand != null)
                    {
                        this.CloseCommand();
                    }
                };
            this._shareBtn = this._sceneObject.FindById<Button>("ShareBtn");
            this._shareBtn.Clicked += () =>
                {
                    if (this.ShareCommand != null)
                    {
                        this.ShareCommand();
                    }
                };
            // Title and icon nodes are looked up from the root so that later code can reach them.
            this._titleBg = this._sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            this._titleTxt = this._sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            this._iconPlace = this._sceneObject.FindById<SceneObject>("IconPlace");
            // BtnBg is searched inside the share button, so it is that button's background, not
            // one elsewhere in the scene.
            this._btnBg = this._shareBtn.FindById<NinePatchSceneObject>("BtnBg");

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
        /// Send event to _shareBtn
        /// </summary>
        public void ShareBtn_Up()
        {
            // Only "up" is exposed for the share button, while the close button also has "dis".
            this._shareBtn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }
    }
}
