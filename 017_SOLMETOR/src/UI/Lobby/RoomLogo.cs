/*
 * Wraps the lobby room logo scene, which holds six logo objects, RoomLogo0 to RoomLogo5, each with
 * an arrow child. InitializeComponents finds each logo under the root and then the child with id
 * Arrow inside each logo, and only then runs the base initialization. Each public pair sends the
 * string event "right" or "left" to one arrow's state machine, turning that arrow. The fields stay
 * null until InitializeComponents runs, so the arrow methods work only after the control is
 * initialized.
 */
using SOLMETOR.Resources.Core;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using SF.Common.UI;
using Evtero;

namespace UI.Lobby
{
    /// <summary>
    /// Ties the control to its scene file, so every id looked up below has to exist in that file.
    /// </summary>
    [SceneResource("UI/Lobby/sceneRoomLogo.object")]
    public class RoomLogo: UIControl
    {
        /// <summary>
        /// The suffixes match the scene ids 0 to 5. The declaration order, starting at 1, has no
        /// effect.
        /// </summary>
        private SceneObject _roomLogo1;
        private SceneObject _roomLogo0;
        private SceneObject _roomLogo2;
        private SceneObject _roomLogo3;
        private SceneObject _roomLogo4;
        private SceneObject _roomLogo5;
        private SceneObject _roomLogo1Arrow;
        private SceneObject _roomLogo0Arrow;
        private SceneObject _roomLogo2Arrow;
        private SceneObject _roomLogo3Arrow;
        private SceneObject _roomLogo4Arrow;
        private SceneObject _roomLogo5Arrow;
        #region Constructors
        public RoomLogo(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }
        #endregion
        #region Protected methods
        protected override void InitializeComponents()
        {
            _roomLogo1 = _sceneObject.FindById<SceneObject>("RoomLogo1");
            _roomLogo0 = _sceneObject.FindById<SceneObject>("RoomLogo0");
            _roomLogo2 = _sceneObject.FindById<SceneObject>("RoomLogo2");
            _roomLogo3 = _sceneObject.FindById<SceneObject>("RoomLogo3");
            _roomLogo4 = _sceneObject.FindById<SceneObject>("RoomLogo4");
            _roomLogo5 = _sceneObject.FindById<SceneObject>("RoomLogo5");
            // Every logo uses the same child id "Arrow". Searching under each logo, not the root,
            // is what tells the six arrows apart.
            _roomLogo1Arrow = _roomLogo1.FindById<SceneObject>("Arrow");
            _roomLogo0Arrow = _roomLogo0.FindById<SceneObject>("Arrow");
            _roomLogo2Arrow = _roomLogo2.FindById<SceneObject>("Arrow");
            _roomLogo3Arrow = _roomLogo3.FindById<SceneObject>("Arrow");
            _roomLogo4Arrow = _roomLogo4.FindById<SceneObject>("Arrow");
            _roomLogo5Arrow = _roomLogo5.FindById<SceneObject>("Arrow");
            base.InitializeComponents();
        }
        #endregion
        #region Publi—Å methods
        /// <summary>
        /// The event strings are the only link between these methods and the arrow states defined
        /// in the scene file.
        /// </summary>
        public void RoomLogo1_Arrow_Right()
        {
            _roomLogo1Arrow.StateMachine.SendEvent(new ParamEvent<string>("right"));
        }
        public void RoomLogo1_Arrow_Left()
        {
            _roomLogo1Arrow.StateMachine.SendEvent(new ParamEvent<string>("left"));
        }
        /// <summary>
        /// Each logo's arrow has its own state machine, so turning logo 0 leaves the other five as
        /// they were.
        /// </summary>
        public void RoomLogo0_Arrow_Right()
        {
            _roomLogo0Arrow.StateMachine.SendEvent(new ParamEvent<string>("right"));
        }
        public void RoomLogo0_Arrow_Left()
        {
            _roomLogo0Arrow.StateMachine.SendEvent(new ParamEvent<string>("left"));
        }
        public void RoomLogo2_Arrow_Right()
        {
            _roomLogo2Arrow.StateMachine.SendEvent(new ParamEvent<string>("right"));
        }
        public void RoomLogo2_Arrow_Left()
        {
            _roomLogo2Arrow.StateMachine.SendEvent(new ParamEvent<string>("left"));
        }
        public void RoomLogo3_Arrow_Right()
        {
            _roomLogo3Arrow.StateMachine.SendEvent(new ParamEvent<string>("right"));
        }
        public void RoomLogo3_Arrow_Left()
        {
            _roomLogo3Arrow.StateMachine.SendEvent(new ParamEvent<string>("left"));
        }
        public void RoomLogo4_Arrow_Right()
        {
            _roomLogo4Arrow.StateMachine.SendEvent(new ParamEvent<string>("right"));
        }
        public void RoomLogo4_Arrow_Left()
        {
            _roomLogo4Arrow.StateMachine.SendEvent(new ParamEvent<string>("left"));
        }
        /// <summary>
        /// Nothing here records the current direction, so it is up to the scene's state machine
        /// what happens when the same event is sent twice.
        /// </summary>
        public void RoomLogo5_Arrow_Right()
        {
            _roomLogo5Arrow.StateMachine.SendEvent(new ParamEvent<string>("right"));
        }
        public void RoomLogo5_Arrow_Left()
        {
            _roomLogo5Arrow.StateMachine.SendEvent(new ParamEvent<string>("left"));
        }
        #endregion
    }
}
