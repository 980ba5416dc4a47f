/*
 * Wraps a preloader scene as a UI control that also implements ICancallable and IAcceptable.
 * Cancel and Accept do nothing, and Preloader_Show and Preloader_Hide toggle the inner Preloader
 * object through its state machine.
 */
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.UI;
using Evtero.Content;
using Evtero.Events;

namespace UI.Common
{
    [SceneResource("UI/Common/scenePreloader.object", ScreenConstructor.UI)]
    public class Preloader : UIControl, ICancallable, IAcceptable
    {
        private SceneObject _preloader;

        /// <summary>
        /// Exposes the control itself as the view.
        /// </summary>
        public SceneObject View { get { return this; } }

        /// <summary>
        /// Empty, so a cancel or accept request leaves the preloader as it is.
        /// </summary>
        public void Cancel()
        {
        }

        public void Accept()
        {
        }

        public Preloader(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            _preloader = _sceneObject.FindById<SceneObject>("Preloader");

            base.InitializeComponents();
        }

        #region Preloader Versions: hide, show

        public void Preloader_Show() { _preloader.StateMachine.SendEvent(new ParamEvent<string>("show")); }
        public void Preloader_Hide() { _preloader.StateMachine.SendEvent(new ParamEvent<string>("hide")); }

        #endregion
    }
}
