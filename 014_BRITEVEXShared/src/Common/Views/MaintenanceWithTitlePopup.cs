/*
 * Maintenance popup bound to a scene resource. InitializeComponents looks up its close button,
 * title, multi-line body and button caption by id. The constructor wires the close button and
 * labels it "OK", and WithText fills the body in fluent style. Disposing also unloads the popup's
 * content manager.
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
    [SceneResource("Popups/Maintenance/sceneTRSUnderMaintenancePopup@.object", ScreenConstructor.AdditionalScreens)]
    public class MaintenanceWithTitlePopup : Popup<Evtero.Unit>
    {
        private Button _closeBtn;
        private TextRendererSceneObject _titleTxt;
        private MultilineTextRendererSceneObject _line1Txt;
        private TextRendererSceneObject _btnName;

        public MaintenanceWithTitlePopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            // _closeBtn and _btnName are assigned only in InitializeComponents, so that method
            // must already have run when this body executes.
            HandleCloseButton(_closeBtn);

            _btnName.Text = "OK";
        }

        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _titleTxt = _sceneObject.FindById<TextRendererSceneObject>("TitleTxt");
            _line1Txt = _sceneObject.FindById<MultilineTextRendererSceneObject>("Line1Txt");
            // The caption is looked up under the close button, so CloseBtn must be found first.
            _btnName = _closeBtn.FindById<TextRendererSceneObject>("BtnName");

            base.InitializeComponents();
        }

        public MaintenanceWithTitlePopup WithText(string text)
        {
            _line1Txt.Text = text;
            return this;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Unloads after base disposal, and only on the disposing path.
                ContentManager.UnLoad();
            }
        }
    }
}
