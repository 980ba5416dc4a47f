/*
 * Shows a maintenance notice from a scene resource, with the close button hidden and a back-button
 * override that does nothing, so the code here gives the user no way to dismiss it. Disposing also
 * unloads the popup's content manager.
 */
using Evtero;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Shared.Common.Views
{
    [SceneResource("Popups/Maintenance/sceneAppUnderMaintenancePopup@.object", ScreenConstructor.ReflectionNew)]
    public class ServerUnderMaintenancePopup : Popup<GenericPopupResult>
    {
        private TextRendererSceneObject _titleTxt;
        private MultilineTextRendererSceneObject _line1Txt;
        private Button _closeBtn;

        public ServerUnderMaintenancePopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager) :
            base(rootSceneObject, contentManager)
        {
            _line1Txt.Text = "We're working on making game better for you";
            _closeBtn.Hidden = true;
        }

        /// <summary>
        /// Left empty so the back button does nothing while this popup is shown, replacing the base
        /// behaviour.
        /// </summary>
        protected override void OnBackButton()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Unloading happens only when disposing is true, and only after the base cleanup has
            // run.
            if (disposing) ContentManager.UnLoad();
        }

        protected override void InitializeComponents()
        {
            _titleTxt = _sceneObject.FindById<TextRendererSceneObject>("TitleTxt");
            _line1Txt = _sceneObject.FindById<MultilineTextRendererSceneObject>("Line1Txt");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            base.InitializeComponents();
        }
    }
}
