/*
 * Drives the lobby separator scene through its RoomLogoModes node, which holds two logos and a
 * preloader text. State methods send four named events to that node's state machine: on or off for
 * the percentage, and static or animated for the logos. InitializeComponents creates DataModel
 * after the lookups, so the model is null until then. Its Percent property reads and writes a
 * string stored under the "{Percent}" key of the Model base.
 */
using SOLMETOR.Resources.Core;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using SF.Common.UI;
using Evtero;

namespace UI.Lobby
{
    [SceneResource("UI/Lobby/sceneSeparator.object")]
    public class Separator : UIControl
    {
        private SceneObject _roomLogoModes;
        private SceneObject _roomLogo0;
        private SceneObject _roomLogo1;
        private BitmapTextSceneObject _preloaderText;

        /// <summary>
        /// A public field that stays null until InitializeComponents runs.
        /// </summary>
        public SeparatorModel DataModel;
        #region Constructors
        public Separator(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }
        #endregion
        #region Protected methods
        protected override void InitializeComponents()
        {
            // The logos and the text are looked up under RoomLogoModes, not the root, so they must
            // be its descendants.
            _roomLogoModes = _sceneObject.FindById<SceneObject>("RoomLogoModes");
            _roomLogo0 = _roomLogoModes.FindById<SceneObject>("RoomLogo0");
            _roomLogo1 = _roomLogoModes.FindById<SceneObject>("RoomLogo1");
            _preloaderText = _roomLogoModes.FindById<BitmapTextSceneObject>("PreloaderText");
            DataModel = new SeparatorModel(this);
            base.InitializeComponents();
        }
        #endregion
        #region Publi—Å methods
        /// <summary>
        /// The percent events and the static/anim events form two separate pairs, but all four go
        /// to the same state machine.
        /// </summary>
        public void RoomLogoModes_OffPercent()
        {
            _roomLogoModes.StateMachine.SendEvent(new ParamEvent<string>("off_percent"));
        }
        public void RoomLogoModes_OnPercent()
        {
            _roomLogoModes.StateMachine.SendEvent(new ParamEvent<string>("on_percent"));
        }
        public void RoomLogoModes_Static()
        {
            _roomLogoModes.StateMachine.SendEvent(new ParamEvent<string>("static"));
        }
        public void RoomLogoModes_Anim()
        {
            _roomLogoModes.StateMachine.SendEvent(new ParamEvent<string>("anim"));
        }
        #endregion

        public class SeparatorModel : Model
        {
            /// <summary>
            /// Both the getter and the setter use this key, so the stored value and the read value
            /// always share one slot.
            /// </summary>
            private static readonly string PercentKey = "{Percent}";
            #region Constructors
            public SeparatorModel(Separator sceneObject)
                : base(sceneObject)
            {
            }
            #endregion

            #region Properties
            /// <summary>
            /// The value is a plain string, so the caller does any number formatting.
            /// </summary>
            public string Percent
            {
                get { return Get(PercentKey); }
                set { Set(PercentKey, value); }
            }
            #endregion
        }
    }
}
