/*
 * Shows an error message with a title, a body and one button, loaded from a scene resource. The
 * constructor fills the texts from DefaultText, passes the close button to HandleCloseButton, and
 * makes the main button close the popup with no result value. WithText can replace the texts later
 * and returns the same popup for chaining.
 */
using Evtero;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Shared.Common.Views
{

    [SceneResource("Popups/sceneGeneralErrorPopup@.object", ScreenConstructor.ReflectionNew)]
    public class GenericErrorPopup : Popup<Unit>
    {
        public static readonly PopupTextDescriptor DefaultText =
            new PopupTextDescriptor("Oops", "Something bad happened during " +
                                            "processing your request.\r\nPlease try again later.", "OK");

        private MultilineTextRendererSceneObject _line1Txt;
        private TextRendererSceneObject _titleTxt;
        private Button _playBtn;
        private Button _closeBtn;
        private TextRendererSceneObject _btnName;

        public GenericErrorPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
            WithText();
            HandleCloseButton(_closeBtn);

            _playBtn.Clicked += () =>
            {
                DoClose(Unit.Nothing);
            };
        }

        public GenericErrorPopup WithText(PopupTextDescriptor textDescriptor = null)
        {
            // Null falls back to DefaultText, so calling WithText() with no argument restores the
            // default title, body and OK caption.
            textDescriptor = textDescriptor ?? DefaultText;

            _btnName.Text = textDescriptor.ButtonName;
            _titleTxt.Text = textDescriptor.Title;
            _line1Txt.Text = textDescriptor.Body;

            return this;
        }

        protected override void InitializeComponents()
        {
            _line1Txt = _sceneObject.FindById<MultilineTextRendererSceneObject>("Line1Txt");
            _titleTxt = _sceneObject.FindById<TextRendererSceneObject>("TitleTxt");
            _playBtn = _sceneObject.FindById<Button>("PlayBtn");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // The caption lives under the play button, so that button must be found before this
            // lookup.
            _btnName = _playBtn.FindById<TextRendererSceneObject>("BtnName");
            base.InitializeComponents();
        }
    }
}
