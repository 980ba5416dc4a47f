using Evtero.Content;
using Evtero.Scene.V2;

namespace SF.Common.UI
{
    /// <summary>
    /// A scene-bound control: holds the loaded scene object as its child and the content manager of
    /// the scene's folder. InitializeComponents runs inside the constructor, so subclasses find
    /// their nodes there before their own constructor body runs.
    /// </summary>
    public class UIControl : SceneObject
    {
        protected readonly SceneObject _sceneObject;

        public UIControl(SceneObject sceneObject, IHierarchicContentManager contentManager) : base(sceneObject.Game)
        {
            _sceneObject = sceneObject;
            ContentManager = contentManager;
            AddChild(sceneObject);
            InitializeComponents();
            InitializeComponentsManual();
        }

        public IHierarchicContentManager ContentManager { get; }

        protected virtual void InitializeComponents()
        {
        }

        /// <summary>
        /// Runs after InitializeComponents, when every node has been found.
        /// </summary>
        protected virtual void InitializeComponentsManual()
        {
        }
    }
}
