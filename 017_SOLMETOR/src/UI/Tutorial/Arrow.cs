/*
 * Tutorial pointer control built from its scene file. InitializeComponents finds the Modes node
 * under the root, then the style, text, background and frame children under Modes. Methods send
 * named events to one of two state machines: Modes chooses whether the arrow is hidden or which
 * target it shows, and Style switches between the default and eq2 looks. All fields stay null
 * until InitializeComponents runs.
 */
using SOLMETOR.Resources.Core;
using SF.Common.UI;
using Evtero.Content;
using Evtero.Scene.V2;

namespace UI.Tutorial
{
    [SceneResource("UI/Tutorial/sceneArrow.object")]
    public class Arrow: UIControl
    {
        private SceneObject _modes;
        private SceneObject _style;
        private BitmapTextSceneObject _descriptionText;
        private BitmapTextSceneObject _titleText;
        private TileSceneObject _background;
        private NinePatchSceneObject _frame;
        /// <summary>
        /// The lobby button the arrow points at; the value picks the earthquake arrow it hides.
        /// </summary>
        public enum ArrowType
        {
            Gift,
            Bbox
        }
        #region Constructors
        public Arrow(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }
        #endregion
        #region Protected methods
        protected override void InitializeComponents()
        {
            // Modes is looked up first because every other child is searched for inside it.
            _modes = _sceneObject.FindById<SceneObject>("Modes");
            _style = _modes.FindById<SceneObject>("Style");
            _descriptionText = _modes.FindById<BitmapTextSceneObject>("DescriptionText");
            _titleText = _modes.FindById<BitmapTextSceneObject>("TitleText");
            _background = _modes.FindById<TileSceneObject>("Background");
            _frame = _modes.FindById<NinePatchSceneObject>("Frame");
            base.InitializeComponents();
        }
        #endregion
        #region Publi—Å methods
        /// <summary>
        /// hide_arrow is the only event here that shows nothing. Each show event picks a target.
        /// </summary>
        public void Modes_HideArrow()
        {
            _modes.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide_arrow"));
        }
        public void Modes_ShowArrowToBonus()
        {
            _modes.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_arrow_to_bonus"));
        }
        public void Modes_ShowArrowToGifts()
        {
            _modes.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_arrow_to_gifts"));
        }
        public void Modes_ShowToTop()
        {
            _modes.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_to_top"));
        }
        public void Modes_ShowToBtnMoreCasinos()
        {
            _modes.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_to_btn_more_casinos"));
        }
        /// <summary>
        /// This is a separate event from the plain more-casinos one, so the scene holds the flipped
        /// variant as its own state.
        /// </summary>
        public void Modes_ShowToBtnMoreCasinosFlip()
        {
            _modes.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_to_btn_more_casinos_flip"));
        }
        /// <summary>
        /// Style has its own state machine, separate from Modes. Changing the style does not change
        /// which target the arrow shows, and the reverse also holds.
        /// </summary>
        public void Modes_Style_Default()
        {
            _style.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("default"));
        }
        public void Modes_Style_Eq2()
        {
            _style.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("eq2"));
        }
        #endregion
    }
}
