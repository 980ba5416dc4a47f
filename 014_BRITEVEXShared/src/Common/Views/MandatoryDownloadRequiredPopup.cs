/*
 * Tells the user that an update is required before a named game can be played, using a scene
 * resource with a single open button. The constructor passes the close button to
 * HandleCloseButton, makes the open button close the popup with no result value, sets the button
 * caption, and hides the info text and icon. ForGame writes the body text and returns the same
 * popup for chaining.
 */
using Evtero;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Shared.Common.Views
{
    [SceneResource("Popups/sceneMandatoryDownloadRequired@.object", ScreenConstructor.ReflectionNew)]
    public class MandatoryDownloadRequiredPopup  : Popup<Unit>
    {
        private MultilineTextRendererSceneObject _titleText;
        private MultilineTextRendererSceneObject _line0;
        private TextRendererSceneObject _infoText;
        private Button _openBtn;
        private SceneObject _infoIcon;
        private Button _closeBtn;
        private TextRendererSceneObject _btnName;

        public MandatoryDownloadRequiredPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
            HandleCloseButton(_closeBtn);
            // Pressing the open button only closes the popup, so any follow-up action is left to
            // the code that handles the popup's result.
            _openBtn.Clicked += () =>
            {
                DoClose(Unit.Nothing);
            };

            _btnName.Text = "OPEN APP STORE";
            _infoText.Visible = false;
            _infoIcon.Visible = false;
        }

        public MandatoryDownloadRequiredPopup ForGame(string gameName)
        {
            // The game name goes on the second line after a CRLF break and is followed by a full
            // stop. A null name is concatenated as an empty string.
            _line0.Text = "Please update Renvatra to start playing\r\n" + gameName + ".";
            return this;
        }

        protected override void InitializeComponents()
        {
            _titleText = _sceneObject.FindById<MultilineTextRendererSceneObject>("TitleText");
            _line0 = _sceneObject.FindById<MultilineTextRendererSceneObject>("Line0");
            _infoText = _sceneObject.FindById<TextRendererSceneObject>("InfoText");
            _openBtn = _sceneObject.FindById<Button>("OpenBtn");
            _infoIcon = _sceneObject.FindById<SceneObject>("InfoIcon");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _btnName = _openBtn.FindById<TextRendererSceneObject>("BtnName");
            base.InitializeComponents();
        }
    }
}
