/*
 * Shows a fixed confirmation message from a scene resource, with an OK button and a close button.
 * Only the OK caption is set in code; the title and line texts are looked up but left as the scene
 * defines them. Both buttons close the popup: OK with no result value, and the close button
 * through HandleCloseButton.
 */
using Evtero;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Shared.Common.Views
{
    [SceneResource("Popups/sceneRenvatraNotificationPopup@.object", ScreenConstructor.ReflectionNew)]
    public class NotificationsConfirmationPopup : Popup<Unit>
    {
        private TextRendererSceneObject _title2Txt;
        private TextRendererSceneObject _title1Txt;
        private Button _okBtn;
        private TextRendererSceneObject _line3Txt;
        private TextRendererSceneObject _line1Txt;
        private TextRendererSceneObject _line2Txt;
        private Button _closeBtn;
        private TextRendererSceneObject _btnName;

        public NotificationsConfirmationPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
            // The constructor body uses fields that only InitializeComponents assigns, so it
            // depends on that override having run first.
            _btnName.Text = "OK";
            
            _okBtn.Clicked += () =>
            {
                DoClose(Unit.Nothing);
            };

            HandleCloseButton(_closeBtn);
        }

        protected override void InitializeComponents()
        {
            _title2Txt = _sceneObject.FindById<TextRendererSceneObject>("Title2Txt");
            _title1Txt = _sceneObject.FindById<TextRendererSceneObject>("Title1Txt");
            _okBtn = _sceneObject.FindById<Button>("OkBtn");
            _line3Txt = _sceneObject.FindById<TextRendererSceneObject>("Line3Txt");
            _line1Txt = _sceneObject.FindById<TextRendererSceneObject>("Line1Txt");
            _line2Txt = _sceneObject.FindById<TextRendererSceneObject>("Line2Txt");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            
            // The caption text object sits under the OK button, so the button must be found before
            // this lookup.
            _btnName = _okBtn.FindById<TextRendererSceneObject>("BtnName");
            
            base.InitializeComponents();
        }
    }
}
