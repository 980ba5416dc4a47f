/*
 * Builds a configurable popup from a scene resource that reports which button closed it as a
 * GenericPopupResult. The constructor passes the close button to HandleCloseButton and hides the
 * info text and icon. Callers then chain With* methods on the same instance to set the title, body
 * lines, optional info text, and either one centre button or a left/right pair. Button layout and
 * text layout are switched by sending named events to state machines on the button container and
 * the text container. Line-based text goes through SetText, while WithText writes a single
 * multiline body and switches the text container to its Multiline state.
 */
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Shared.Common.Views
{
    [SceneResource("Popups/sceneGenericPopup@.object", ScreenConstructor.ReflectionNew)]
    public class GenericPopup : Popup<GenericPopupResult>
    {
        private TextRendererSceneObject _titleText;
        private SceneObject _setTxt;
        private TextRendererSceneObject _infoText;
        private SceneObject _buttonContainer;
        private SceneObject _infoIcon;
        private Button _closeBtn;
        private TextRendererSceneObject _line3;
        private MultilineTextRendererSceneObject _line0;
        private TextRendererSceneObject _line2;
        private TextRendererSceneObject _line1;
        private Button _centerButton;
        private Button _rightButton;
        private Button _leftButton;
        private TextRendererSceneObject _centerButtonBtnName;
        private TextRendererSceneObject _rightButtonBtnName;
        private TextRendererSceneObject _leftButtonBtnName;

        public GenericPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager) :
            base(rootSceneObject, contentManager)
        {
            HandleCloseButton(_closeBtn);

            // The info text and icon start hidden, and WithInfoText is the only method in this
            // class that shows them again.
            _infoIcon.Visible = false;
            _infoText.Visible = false;
        }

        /// <summary>
        /// The lines go to SetText, which displays at most three. For example, WithOneButton("OK",
        /// "Title", "a", "b", "c", "d") shows a, b and c and drops d.
        /// </summary>
        public GenericPopup WithOneButton(string btnText, string titleText, params string[] lines)
        {
            SetText(titleText, lines);

            // The centre button closes with FirstButton, the same result the left button gives in
            // the two-button layout.
            _centerButton.Clicked += () =>
            {
                DoClose(GenericPopupResult.FirstButton);
            };

            _centerButtonBtnName.Text = btnText;

            ButtonContainer_ShowOneButton();

            return this;

        }

        public GenericPopup WithInfoText(string text, bool showInfoIcon = false)
        {
            _infoText.Visible = true;
            _infoText.Text = text;
            // The icon follows showInfoIcon on every call, so a later call with the default false
            // hides an icon that an earlier call showed.
            _infoIcon.Visible = showInfoIcon;
            return this;
        }

        public GenericPopup WithTwoButtons(string leftBtnText, string rightButtonText, string titleText,
            params string[] lines)
        {
            SetText(titleText, lines);
            
            _leftButtonBtnName.Text = leftBtnText;

            // Left maps to FirstButton and right to SecondButton, so callers read the result by
            // position, not by caption.
            _leftButton.Clicked += () =>
            {
                DoClose(GenericPopupResult.FirstButton);
            };

            _rightButtonBtnName.Text = rightButtonText;

            _rightButton.Clicked += () =>
            {
                DoClose(GenericPopupResult.SecondButton);
            };

            ButtonContainer_ShowTwoButtons();

            return this;
        }

        public GenericPopup WithoutCloseButton()
        {
            // Both flags are cleared together, and nothing in this class sets them back on the
            // same instance.
            _closeBtn.Active = _closeBtn.Visible = false;
            return this;
        }

        public GenericPopup WithText(string body)
        {
            // The body goes into Line0, and the text container is sent its Multiline state so that
            // field is the layout in use.
            _line0.Text = body;
            SetTxt_Multiline();
            return this;
        }

        [System.Obsolete("Use multiline text")]
        private void SetText(string titleText, string[] lines)
        {
            _titleText.Text = titleText;
            // All three lines are cleared first, so with fewer than three entries the unused lines
            // are left empty instead of keeping text from an earlier call.
            _line1.Text = _line2.Text = _line3.Text = string.Empty;
            // The nested length checks keep indexing in range. With two entries, Line1 and Line2
            // are set and Line3 stays empty.
            if (lines.Length > 0)
            {
                _line1.Text = lines[0];
                if (lines.Length > 1)
                {
                    _line2.Text = lines[1];
                    if (lines.Length > 2) _line3.Text = lines[2];
                }
            }
        }

        public void SetTxt_Default()
        {
            _setTxt.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void SetTxt_Multiline()
        {
            _setTxt.StateMachine.SendEvent(new ParamEvent<string>("Multiline"));
        }

        public void ButtonContainer_ShowTwoButtons()
        {
            _buttonContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowTwoButtons"));
        }

        public void ButtonContainer_ShowOneButton()
        {
            _buttonContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowOneButton"));
        }

        protected override void InitializeComponents()
        {
            _titleText = _sceneObject.FindById<TextRendererSceneObject>("TitleText");
            _setTxt = _sceneObject.FindById<SceneObject>("SetTxt");
            _infoText = _sceneObject.FindById<TextRendererSceneObject>("InfoText");
            _buttonContainer = _sceneObject.FindById<SceneObject>("ButtonContainer");
            _infoIcon = _sceneObject.FindById<SceneObject>("InfoIcon");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            
            // The line fields are children of the SetTxt container and the buttons are children of
            // ButtonContainer, so those parents are resolved first.
            _line3 = _setTxt.FindById<TextRendererSceneObject>("Line3");
            _line0 = _setTxt.FindById<MultilineTextRendererSceneObject>("Line0");
            _line2 = _setTxt.FindById<TextRendererSceneObject>("Line2");
            _line1 = _setTxt.FindById<TextRendererSceneObject>("Line1");

            _centerButton = _buttonContainer.FindById<Button>("CenterButton");
            _rightButton = _buttonContainer.FindById<Button>("RightButton");
            _leftButton = _buttonContainer.FindById<Button>("LeftButton");
            
            _centerButtonBtnName = _centerButton.FindById<TextRendererSceneObject>("BtnName");
            _rightButtonBtnName = _rightButton.FindById<TextRendererSceneObject>("BtnName");
            _leftButtonBtnName = _leftButton.FindById<TextRendererSceneObject>("BtnName");
            
            base.InitializeComponents();
        }
    }
}
