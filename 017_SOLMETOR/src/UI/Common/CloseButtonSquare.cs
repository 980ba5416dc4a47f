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
    /// CloseButtonSquare class
    /// </summary>
    [SceneResource(Path = "UI/Common/sceneCloseButtonSquare.object")]
    public class CloseButtonSquare : UIControl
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
        /// Initializes a new instance of the  CloseButtonSquare class
        /// </summary>
        /// <param name="rootSceneObject"> rootSceneObject parameter</param>
        /// <param name="contentManager"> contentManager parameter</param>
        public CloseButtonSquare(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        /// <inheritdoc/>
        protected override void InitializeComponents()
        {
            // This id must exist in the scene resource for the widget to be set.
            this._closeBtn = this._sceneObject.FindById<Button>("CloseBtn");
            // The command is checked for null at click time, so clicks before it is assigned are
            // ignored.
            this._closeBtn.Clicked += () =>
                {
                    if (this.CloseCommand != null)
                    {
                        this.CloseCommand();
                    }
                };

            // Base initialization runs after the handler is attached.
            base.InitializeComponents();
        }

        /// <summary>
        /// Send event to _closeBtn
        /// </summary>
        public void CloseBtn_Up()
        {
            // Sends the "up" state event to the close button.
            this._closeBtn.StateMachine.SendEvent(new ParamEvent<string>(@"up"));
        }

        /// <summary>
        /// Send event to _closeBtn
        /// </summary>
        public void CloseBtn_Dis()
        {
            // Sends the "dis" state event to the close button.
            this._closeBtn.StateMachine.SendEvent(new ParamEvent<string>(@"dis"));
        }
    }
}
