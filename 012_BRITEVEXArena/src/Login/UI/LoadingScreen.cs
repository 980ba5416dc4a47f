/*
 * Loading screen built from the Login/sceneLoading scene resource. It looks up its child objects
 * by id, puts a spinner overlay in the preloader placeholder, and shows or hides the back-to-lobby
 * label by sending named events to that label's state machine.
 */
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Views.Overlays;

namespace BRITEVEX.Arena.Login.UI
{
    [SceneResource("Login/sceneLoading@.object", ScreenConstructor.InScene)]
    public class LoadingScreen : UIControl
    {
        private SceneObject _backToLobbyLabel;
        private SceneObject _preloader_placeholder;
        private TextRendererSceneObject _backToLobbyText;

        public LoadingScreen(SceneObject rootSceneObject, UIFactory uiFactory, IHierarchicContentManager contentManager) 
            : base(rootSceneObject, contentManager)
        {
            // _preloader_placeholder is assigned only in InitializeComponents, so that method must
            // already have run when this body adds the spinner.
            var spinner = uiFactory.CreateAndInitialize<SpinnerOverlay>();
            _preloader_placeholder.AddChild(spinner);
        }

        public void BackToLobbyLabel_ShowElement()
        {
            // Only the event name is sent; the label's state machine acts on it.
            _backToLobbyLabel.StateMachine.SendEvent(new ParamEvent<string>("ShowElement"));
        }

        public void BackToLobbyLabel_HideElement()
        {
            _backToLobbyLabel.StateMachine.SendEvent(new ParamEvent<string>("HideElement"));
        }

        protected override void InitializeComponents()
        {
            _backToLobbyLabel = _sceneObject.FindById<SceneObject>("BackToLobbyLabel");
            _preloader_placeholder = _sceneObject.FindById<SceneObject>("preloader_placeholder");
            _backToLobbyText = _backToLobbyLabel.FindById<TextRendererSceneObject>("BackToLobbyText");
            base.InitializeComponents();
        }        
    }
}
