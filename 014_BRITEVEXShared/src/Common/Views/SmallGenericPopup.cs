/*
 * Configurable small popup that reports which button closed it. InitializeComponents resolves the
 * scene parts by id. The fluent With... methods fill the title and text lines, wire button clicks
 * to DoClose with FirstButton or SecondButton, and switch the scene's state machines between the
 * one- and two-button layouts or between plain and multi-line text. The close button is wired in
 * the constructor and can be hidden with WithoutCloseButton. Layout changes are sent as named
 * string events to the SetTxt and ButtonContainer objects.
 */
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views;

namespace BRITEVEX.Shared.Common.Views
{
    [SceneResource("Popups/sceneSmallGenericPopup@.object", ScreenConstructor.AdditionalScreens)]
    public class SmallGenericPopup : Popup<GenericPopupResult>
    {
        public SmallGenericPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            // _closeBtn is set only in InitializeComponents, which must have run before this line.
            HandleCloseButton(_closeBtn);
        }

        /// <summary>
        /// The centre button closes the popup with FirstButton; the left and right buttons are not
        /// wired here.
        /// </summary>
        public SmallGenericPopup WithOneButton(string btnText, string titleText, params string[] lines)
        {
            SetText(titleText, lines);

            _centerButton.Clicked += () => DoClose(GenericPopupResult.FirstButton);
            _centerButtonBtnName.Text = btnText;
            ButtonContainer_ShowOneButton();

            return this;
        }

        /// <summary>
        /// Left maps to FirstButton and right to SecondButton; the title and lines go through the
        /// same SetText as the one-button variant.
        /// </summary>
        public SmallGenericPopup WithTwoButtons(string leftBtnText, string rightButtonText, string titleText, params string[] lines)
        {
            SetText(titleText, lines);

            _leftButtonBtnName.Text = leftBtnText;
            _leftButton.Clicked += () => DoClose(GenericPopupResult.FirstButton);

            _rightButtonBtnName.Text = rightButtonText;
            _rightButton.Clicked += () => DoClose(GenericPopupResult.SecondButton);

            ButtonContainer_ShowTwoButtons();

            return this;
        }

        public SmallGenericPopup WithoutCloseButton()
        {
            // Both flags are cleared, so the button is neither drawn nor clickable.
            _closeBtn.Active = _closeBtn.Visible = false;

            return this;
        }

        /// <summary>
        /// Writes to the multi-line Line0 and switches SetTxt to its Multiline state; the title and
        /// Line1 to Line3 are left as they are.
        /// </summary>
        public SmallGenericPopup WithText(string body)
        {
            _line0.Text = body;
            SetTxt_Multiline();
            return this;
        }

        [System.Obsolete("Use multiline text")]
        private void SetText(string titleText, string[] lines)
        {
            _titleText.Text = titleText;

            // All three lines are cleared first so no earlier text survives. Then up to three
            // entries are copied and any past the third are ignored; e.g. {"a","b"} gives Line1
            // "a", Line2 "b" and Line3 empty.
            _line1.Text = _line2.Text = _line3.Text = string.Empty;

            if (lines.Length == 0)
            {
                return;
            }

            _line1.Text = lines[0];

            if (lines.Length == 1)
            {
                return;
            }

            _line2.Text = lines[1];

            if (lines.Length == 2)
            {
                return;
            }

            _line3.Text = lines[2];
        }

        public void SetTxt_Default()
        {
            // The string is the state name sent to SetTxt's state machine; SetTxt_Multiline sends
            // "Multiline" the same way.
            _setTxt.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("default"));
        }

        public void SetTxt_Multiline()
        {
            _setTxt.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("Multiline"));
        }

        public void ButtonContainer_ShowTwoButtons()
        {
            _buttonContainer.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("ShowTwoButtons"));
        }

        public void ButtonContainer_ShowOneButton()
        {
            _buttonContainer.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("ShowOneButton"));
        }

        private TextRendererSceneObject _titleText;
        private SceneObject _setTxt;
        private SceneObject _buttonContainer;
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

        protected override void InitializeComponents()
        {
            _titleText = _sceneObject.FindById<TextRendererSceneObject>("TitleText");
            _setTxt = _sceneObject.FindById<SceneObject>("SetTxt");
            _buttonContainer = _sceneObject.FindById<SceneObject>("ButtonContainer");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // Text lines are found under SetTxt, buttons under ButtonContainer, and each caption
            // under its own button, so parents must be resolved before their children.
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
