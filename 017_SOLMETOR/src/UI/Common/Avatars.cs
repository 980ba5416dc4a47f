namespace UI.Common
{
    using Evtero.Content;
    using Evtero.Scene.V2;

    using SF.Common.UI;

    /// <summary>
    /// Avatars class
    /// </summary>
    [SceneResource(Path = "UI/Common/sceneAvatars.object")]
    public class Avatars : UIControl
    {
        /// <summary>
        /// Initializes a new instance of the  Avatars class
        /// </summary>
        /// <param name="rootSceneObject"> rootSceneObject parameter</param>
        /// <param name="contentManager"> contentManager parameter</param>
        public Avatars(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        /// <inheritdoc/>
        protected override void InitializeComponents()
        {
            // There are no child widgets to look up, so only the base initialization runs.
            base.InitializeComponents();
        }
    }
}
