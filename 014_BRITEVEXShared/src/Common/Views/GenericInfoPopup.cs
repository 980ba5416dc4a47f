/*
 * Shows an informational message whose title and body are set by the caller, loaded from a scene
 * resource. The constructor passes the close button to HandleCloseButton and makes the main button
 * close the popup with no result value. WithOneButton and WithoutButtons set the texts and toggle
 * the main button's Hidden flag. Each returns the same popup for chaining. The buttons container
 * can also be switched through named state-machine events.
 */
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Shared.Common.Views
{
    [SceneResource("Popups/sceneGenericInfoPopup@.object", ScreenConstructor.ReflectionNew)]
    public class GenericInfoPopup : Popup<Unit>
    {
        private MultilineTextRendererSceneObject _lineTxt;
        private TextRendererSceneObject _titleText;
        private SceneObject _buttonsContainer;
        private Button _closeBtn;
        private Button _mainButton;
        private TextRendererSceneObject _btnName;

        public GenericInfoPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
            HandleCloseButton(_closeBtn);

            _mainButton.Clicked += () =>
            {
                DoClose(Unit.Nothing);
            };
        }

        /// <summary>
        /// Sets the body, title and caption, then unhides the main button, which undoes an earlier
        /// WithoutButtons call on the same popup.
        /// </summary>
        public GenericInfoPopup WithOneButton(string btnText, string titleText, string lines)
        {
            _lineTxt.Text = lines;
            _titleText.Text = titleText;
            _btnName.Text = btnText;

            _mainButton.Hidden = false;

            return this;
        }

        public GenericInfoPopup WithoutButtons(string titleText, string lines)
        {
            _lineTxt.Text = lines;
            _titleText.Text = titleText;

            // With the main button hidden, the close button passed to HandleCloseButton is the
            // remaining on-screen control set up here.
            _mainButton.Hidden = true;

            return this;
        }

        public void ButtonsContainer_ShowButton()
        {
            _buttonsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowButton"));
        }

        public void ButtonsContainer_HideButton()
        {
            _buttonsContainer.StateMachine.SendEvent(new ParamEvent<string>("HideButton"));
        }

        protected override void InitializeComponents()
        {
            _lineTxt = _sceneObject.FindById<MultilineTextRendererSceneObject>("LineTxt");
            _titleText = _sceneObject.FindById<TextRendererSceneObject>("TitleText");
            _buttonsContainer = _sceneObject.FindById<SceneObject>("ButtonsContainer");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // The main button and its caption are looked up inside the buttons container, so the
            // container is resolved first.
            _mainButton = _buttonsContainer.FindById<Button>("MainButton");
            _btnName = _mainButton.FindById<TextRendererSceneObject>("BtnName");
            base.InitializeComponents();
        }
    }
}
