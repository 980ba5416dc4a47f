/*
 * Shows a popup telling the player a named game cannot be removed. Both its close and OK buttons
 * dismiss it. InitializeComponents looks up the scene children, the constructor wires the buttons,
 * and WithGame fills in the title before display.
 */
using Evtero;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Shared.Machines.Views
{
    [SceneResource("Popups/sceneCannotRemoveGamePopup@.object", ScreenConstructor.Anchored)]
    public class CannotRemoveGamePopup : Popup<Unit>
    {
        #region UI Components

        private MultilineTextRendererSceneObject _line1Txt;
        private Button _closeBtn;
        private Button _okBtn;
        private MultilineTextRendererSceneObject _titleTxt;
        private TextRendererSceneObject _btnName;

        #endregion


        #region Initialization

        /// <inheritdoc />
        public CannotRemoveGamePopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            // The constructor body uses fields that are only assigned in InitializeComponents, so
            // it relies on that override having run during base construction; both buttons close
            // the popup with Unit.Nothing.
            HandleCloseButton(_closeBtn);
            _okBtn.Clicked += () => DoClose(Unit.Nothing);
            _btnName.Text = "OK";
        }

        #endregion


        #region Public Methods

        public CannotRemoveGamePopup WithGame(string gameName)
        {
            // A null name becomes empty, so the title text is never null; for example "abc" yields
            // "ABC", a line break, then "CANNOT BE REMOVED".
            _titleTxt.Text = (gameName ?? string.Empty).ToUpperInvariant() + "\r\nCANNOT BE REMOVED";
            return this;
        }

        #endregion


        #region Component Lifecycle

        protected override void InitializeComponents()
        {
            _line1Txt = _sceneObject.FindById<MultilineTextRendererSceneObject>("Line1Txt");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _okBtn = _sceneObject.FindById<Button>("OkBtn");
            _titleTxt = _sceneObject.FindById<MultilineTextRendererSceneObject>("TitleTxt");
            // The button label is looked up under the OK button rather than under the popup root.
            _btnName = _okBtn.FindById<TextRendererSceneObject>("BtnName");
            base.InitializeComponents();
        }

        #endregion
    }
}
