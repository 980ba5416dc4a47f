/*
 * Shows a maintenance message with two caller-supplied lines, an OK button and a close button,
 * loaded from a scene resource. OK closes the popup with no result value, and the close button is
 * passed to HandleCloseButton. WithText sets both lines and returns the same popup for chaining.
 * Disposal also unloads the content manager.
 */
using Evtero;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Shared.Common.Views
{
    [SceneResource("Popups/Maintenance/sceneUnderMaintenancePopup@.object", ScreenConstructor.ReflectionNew)]
    public class UnderMaintenancePopup : Popup<Unit>
    {
        private TextRendererSceneObject _line1Txt;
        private TextRendererSceneObject _line2Txt;
        private Button _okButton;
        private Button _closeBtn;
        private TextRendererSceneObject _btnName;

        public UnderMaintenancePopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(
            rootSceneObject, contentManager)
        {
            HandleCloseButton(_closeBtn);
            // The caption is set in code, replacing whatever text the scene's BtnName object held.
            _btnName.Text = "OK";

            _okButton.Clicked += () =>
            {
                DoClose(Unit.Nothing);
            };
        }

        public UnderMaintenancePopup WithText(string line1, string line2)
        {
            _line1Txt.Text = line1;
            _line2Txt.Text = line2;

            return this;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Runs after base disposal and only when disposing is true, so a call with false
            // leaves the content manager loaded.
            if (disposing) ContentManager.UnLoad();
        }

        protected override void InitializeComponents()
        {
            _line1Txt = _sceneObject.FindById<TextRendererSceneObject>("Line1Txt");
            _line2Txt = _sceneObject.FindById<TextRendererSceneObject>("Line2Txt");
            _okButton = _sceneObject.FindById<Button>("OkButton");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // The caption lookup needs the OK button to be resolved first.
            _btnName = _okButton.FindById<TextRendererSceneObject>("BtnName");
            base.InitializeComponents();
        }
    }
}
