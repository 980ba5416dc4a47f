/*
 * Connects a small generic popup that has up to three action buttons, a title and a block of text
 * lines. InitializeComponents finds the container objects first and then their children. The
 * buttons are searched inside ButtonContainer, the lines inside SetTxt, and each BtnName label
 * inside its own button. Each click is forwarded to its public command delegate when one is
 * assigned. Layout changes by sending state events. ButtonContainer_ShowOneButton or
 * ButtonContainer_ShowTwoButtons picks the button arrangement, and SetTxt_Default or
 * SetTxt_Multiline picks the text layout. The _Up methods and CloseBtn_Hide set the state of
 * single buttons.
 */
#pragma warning disable

using System;
using Evtero;
using Evtero.Events;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.UI;

namespace UI.Common
{
    using Defines = GlobalDefines;

    [SceneResource("UI/Common/sceneSmallGenericPopupSloto@.object")]
    public class SmallGenericPopupSloto: UIControl
    {
        Button _closeBtn;
        public System.Action CloseCommand;
        SceneObject _buttonContainer;
        SceneObject _setTxt;
        BitmapTextSceneObject _titleText;
        Button _centerButton;
        public System.Action CenterbuttonCommand;
        Button _leftButton;
        public System.Action LeftbuttonCommand;
        Button _rightButton;
        public System.Action RightbuttonCommand;
        BitmapTextSceneObject _line1;
        BitmapTextSceneObject _line2;
        BitmapTextSceneObject _line3;
        MultilineBitmapTextSceneObject _line0;
        BitmapTextSceneObject _centerButtonBtnName;
        BitmapTextSceneObject _leftButtonBtnName;
        BitmapTextSceneObject _rightButtonBtnName;

        public SmallGenericPopupSloto(SceneObject rootSceneObject, IHierarchicContentManager contentManager): base(rootSceneObject, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _closeBtn.Clicked += () => {
                if (CloseCommand != null)
                    CloseCommand();
            };
            // Must be found before the three buttons below, because they are searched only inside
            // this container.
            _buttonContainer = _sceneObject.FindById<SceneObject>("ButtonContainer");
            // Found as a plain SceneObject. It is still the parent searched for the four line
            // texts and the target of the text-layout events.
            _setTxt = _sceneObject.FindById<SceneObject>("SetTxt");
            _titleText = _sceneObject.FindById<BitmapTextSceneObject>("TitleText");
            _centerButton = _buttonContainer.FindById<Button>("CenterButton");
            // Each handler checks its own delegate when it fires. Assigning CenterbuttonCommand
            // later still takes effect, and leaving it null makes the click do nothing.
            _centerButton.Clicked += () => {
                if (CenterbuttonCommand != null)
                    CenterbuttonCommand();
            };
            _leftButton = _buttonContainer.FindById<Button>("LeftButton");
            _leftButton.Clicked += () => {
                if (LeftbuttonCommand != null)
                    LeftbuttonCommand();
            };
            _rightButton = _buttonContainer.FindById<Button>("RightButton");
            _rightButton.Clicked += () => {
                if (RightbuttonCommand != null)
                    RightbuttonCommand();
            };
            _line1 = _setTxt.FindById<BitmapTextSceneObject>("Line1");
            _line2 = _setTxt.FindById<BitmapTextSceneObject>("Line2");
            _line3 = _setTxt.FindById<BitmapTextSceneObject>("Line3");
            // Line0 is looked up as a multiline text object, unlike Line1 to Line3. The requested
            // type has to match that element.
            _line0 = _setTxt.FindById<MultilineBitmapTextSceneObject>("Line0");
            // All three labels share the id BtnName. Searching from each button instead of from
            // the root tells them apart.
            _centerButtonBtnName = _centerButton.FindById<BitmapTextSceneObject>("BtnName");
            _leftButtonBtnName = _leftButton.FindById<BitmapTextSceneObject>("BtnName");
            _rightButtonBtnName = _rightButton.FindById<BitmapTextSceneObject>("BtnName");

            base.InitializeComponents();
        }

        public void CloseBtn_Up()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void CloseBtn_Hide()
        {
            // Sends "hide" to the close button, where the other popups here send "dis".
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }

        public void ButtonContainer_ShowOneButton()
        {
            // This method and ShowTwoButtons differ only in the event name. Which buttons then
            // show is decided by the container's state machine, not by this code.
            _buttonContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowOneButton"));
        }

        public void ButtonContainer_ShowTwoButtons()
        {
            _buttonContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowTwoButtons"));
        }

        public void ButtonContainer_CenterButton_Up()
        {
            _centerButton.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void ButtonContainer_LeftButton_Up()
        {
            _leftButton.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void ButtonContainer_RightButton_Up()
        {
            _rightButton.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void SetTxt_Default()
        {
            _setTxt.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void SetTxt_Multiline()
        {
            // The event strings in this class mix capitalized names ("Multiline", "ShowOneButton")
            // with lower-case ones ("up", "default"). New calls should copy each name exactly as
            // written.
            _setTxt.StateMachine.SendEvent(new ParamEvent<string>("Multiline"));
        }
   }
}
