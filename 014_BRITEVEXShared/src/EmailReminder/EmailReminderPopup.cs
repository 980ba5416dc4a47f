/*
 * Email-reminder popup bound to a scene resource. It finds its text and button objects by id,
 * labels the next button, and closes itself with Unit.Nothing when next is clicked. The close
 * button is wired through the base class. The constructor body uses fields that only
 * InitializeComponents assigns, so those lookups must already have run when the body executes.
 */
using SF.Common.UI;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero;
using DynamicConfig;

namespace BRITEVEX.Shared.EmailReminder
{
    [SceneResource("Popups/sceneMailPopup@.object", ScreenConstructor.ManualOnly)]
    public class EmailReminderPopup : Popup<Unit>
    {
        //// ATTRIBUTE_SCENE_OBJECTS
        private TextRendererSceneObject _line22Txt;
        private TextRendererSceneObject _line21Txt;
        private TextRendererSceneObject _line4Txt;
        private TextRendererSceneObject _line3Txt;
        private TextRendererSceneObject _line12Txt;
        private TextRendererSceneObject _line1Txt;
        private TextRendererSceneObject _titleTxt;
        private Button _nextBtn;
        private Button _closeBtn;
        private TextRendererSceneObject _btnName;

        //// ATTRIBUTE_COMMAND_BINDERS

        //// ATTRIBUTE_UI_BINDERS

        public EmailReminderPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
            // The base class handles the close button, which closes the popup without this class's
            // own handler.
            HandleCloseButton(_closeBtn);
            // Overrides whatever label the scene resource gives the button.
            _btnName.Text = "NEXT";
            // Next closes through DoClose with Unit.Nothing, which is the result the controller
            // awaits from Show.
            _nextBtn.Clicked += () => { this.DoClose(Unit.Nothing); };
        }

        protected override void InitializeComponents()
        {
            _line22Txt = _sceneObject.FindById<TextRendererSceneObject>("Line22Txt");
            _line21Txt = _sceneObject.FindById<TextRendererSceneObject>("Line21Txt");
            _line4Txt = _sceneObject.FindById<TextRendererSceneObject>("Line4Txt");
            _line3Txt = _sceneObject.FindById<TextRendererSceneObject>("Line3Txt");
            _line12Txt = _sceneObject.FindById<TextRendererSceneObject>("Line12Txt");
            _line1Txt = _sceneObject.FindById<TextRendererSceneObject>("Line1Txt");
            _titleTxt = _sceneObject.FindById<TextRendererSceneObject>("TitleTxt");
            _nextBtn = _sceneObject.FindById<Button>("NextBtn");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // Searched under the next button rather than the scene root, so it finds the button's
            // own label child.
            _btnName = _nextBtn.FindById<TextRendererSceneObject>("BtnName");

            base.InitializeComponents();
        }
    }
}
