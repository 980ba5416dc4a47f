/*
 * Login screen loaded from its scene resource. It exposes its Later and Connect buttons as the
 * LaterClicked and FacebookClicked events and unloads its content manager when disposed.
 */
using System;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Arena.Login.UI
{
    [SceneResource("Login/LoginScreen/sceneLoginScreen@.object", ScreenConstructor.InScene)]
    public class LoginScreen : UIControl
    {
        private TextRendererSceneObject _line1Text;
        private TextRendererSceneObject _line2Text;
        private Button _laterBtn;
        private Button _connectBtn;
        private TextRendererSceneObject _laterBtnBtnName;
        private TextRendererSceneObject _connectBtnBtnName;

        /// <summary>
        /// Both events start with an empty handler, so raising them with no subscribers does not
        /// throw.
        /// </summary>
        public event Action LaterClicked = () => { };
        public event Action FacebookClicked = () => { };

        public LoginScreen(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
            // The buttons are assigned only in InitializeComponents, which must have run before
            // this body subscribes.
            _laterBtn.Clicked += () => LaterClicked();
            _connectBtn.Clicked += () => FacebookClicked();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {                
                // Unloading happens only on explicit disposal, after the base class has been
                // disposed.
                ContentManager.UnLoad();                
            }
        }

        protected override void InitializeComponents()
        {
            _line1Text = _sceneObject.FindById<TextRendererSceneObject>("Line1Text");
            _line2Text = _sceneObject.FindById<TextRendererSceneObject>("Line2Text");
            _laterBtn = _sceneObject.FindById<Button>("LaterBtn");
            _connectBtn = _sceneObject.FindById<Button>("ConnectBtn");
            // Each button holds its own BtnName child, so the same id is looked up under each
            // button rather than under the screen root.
            _laterBtnBtnName = _laterBtn.FindById<TextRendererSceneObject>("BtnName");
            _connectBtnBtnName = _connectBtn.FindById<TextRendererSceneObject>("BtnName");

            base.InitializeComponents();
        }
    }
}
