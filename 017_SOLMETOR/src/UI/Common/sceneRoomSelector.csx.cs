/*
 * Wraps the scene loaded from the resource path in the attribute as a room selector panel, binding
 * named child objects to fields and exposing them to callers. InitializeComponents looks up the
 * "Modes" object first. It then finds MoreCasinosBtn, RoomsList and Title inside it, and the
 * option, next and previous buttons nested under MoreCasinosBtn, wiring each button's click to a
 * matching public Action. The Modes_* methods change what is shown by sending fixed string events
 * to those objects' state machines. The RoomSelected, GameSelected and SelectorOpen events are
 * raised through the virtual On* methods.
 */
using System;
using SF.Common.UI;
using Evtero.Scene.V2.Widgets;
using Evtero.Scene.V2;
using Evtero.Events;
using Evtero.Content;
using SOLMETOR.Areas.LobbyScreen.Room;
using SF.Common;

namespace UI.Common
{
    [SceneResource("UI/Common/sceneRoomSelector.object", ScreenConstructor.SCENE)]
    public class RoomSelector : UIControl
    {
        /// <summary>
        /// Every Modes_* method and every child lookup depends on this object, so calling any of
        /// them before InitializeComponents has assigned it throws NullReferenceException.
        /// </summary>
        private SceneObject _modes;
        /// <summary>
        /// Each of these sends one string-named event to the Modes state machine; nothing here
        /// checks the string, so it has to match an event name defined in the scene exactly as
        /// written.
        /// </summary>
        public void Modes_Close() { _modes.StateMachine.SendEvent(new ParamEvent<string>("close")); }
        public void Modes_Open() { _modes.StateMachine.SendEvent(new ParamEvent<string>("open")); }
        public void Modes_OpenAnim() { _modes.StateMachine.SendEvent(new ParamEvent<string>("open_anim")); }
        public void Modes_CloseAnim() { _modes.StateMachine.SendEvent(new ParamEvent<string>("close_anim")); }
        public void Modes_CollapseInGame() { _modes.StateMachine.SendEvent(new ParamEvent<string>("collapse_in_game")); }
        public void Modes_TransitonToExpand() { _modes.StateMachine.SendEvent(new ParamEvent<string>("transiton_to_expand")); }
        public void Modes_TransitonToCollapse() { _modes.StateMachine.SendEvent(new ParamEvent<string>("transiton_to_collapse")); }
        public void Modes_Hide() { _modes.StateMachine.SendEvent(new ParamEvent<string>("hide")); }
        public void Modes_FadeIn() { _modes.StateMachine.SendEvent(new ParamEvent<string>("fade_in")); }
        public void Modes_FadeOut() { _modes.StateMachine.SendEvent(new ParamEvent<string>("fade_out")); }
        /// <summary>
        /// Parent of the option, next and previous buttons, which are looked up beneath it rather
        /// than beneath Modes.
        /// </summary>
        private Button _moreCasinosBtn;
        public void Modes_MoreCasinosBtn_Up() { _moreCasinosBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void Modes_MoreCasinosBtn_Dis() { _moreCasinosBtn.StateMachine.SendEvent(new ParamEvent<string>("dis")); }
        public void Modes_MoreCasinosBtn_UpInGame() { _moreCasinosBtn.StateMachine.SendEvent(new ParamEvent<string>("up_in_game")); }
        public void Modes_MoreCasinosBtn_DisInGame() { _moreCasinosBtn.StateMachine.SendEvent(new ParamEvent<string>("dis_in_game")); }
        public void Modes_MoreCasinosBtn_NextLegacy() { _moreCasinosBtn.StateMachine.SendEvent(new ParamEvent<string>("next_legacy")); }
        public void Modes_MoreCasinosBtn_Hide() { _moreCasinosBtn.StateMachine.SendEvent(new ParamEvent<string>("hide")); }
        public void Modes_MoreCasinosBtn_CollapseInGame() { _moreCasinosBtn.StateMachine.SendEvent(new ParamEvent<string>("collapse_in_game")); }
        public void Modes_MoreCasinosBtn_TransitonToExpand() { _moreCasinosBtn.StateMachine.SendEvent(new ParamEvent<string>("transiton_to_expand")); }
        public void Modes_MoreCasinosBtn_TransitonToCollapse() { _moreCasinosBtn.StateMachine.SendEvent(new ParamEvent<string>("transiton_to_collapse")); }
        /// <summary>
        /// Public field invoked on MoreCasinosBtn clicks; while it is null a click does nothing,
        /// and assigning it with = replaces any earlier handler, unlike subscribing to the events
        /// below.
        /// </summary>
        public Action MorecasinosCommand;
        private SceneObject _roomsList;
        private SceneObject _title;
        private Button _optionBtn;
        public void Modes_MoreCasinosBtn_OptionBtn_Up() { _optionBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void Modes_MoreCasinosBtn_OptionBtn_Dis() { _optionBtn.StateMachine.SendEvent(new ParamEvent<string>("dis")); }
        public Action OptionCommand;
        private Button _nextBtn;
        public void Modes_MoreCasinosBtn_NextBtn_Up() { _nextBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void Modes_MoreCasinosBtn_NextBtn_Dis() { _nextBtn.StateMachine.SendEvent(new ParamEvent<string>("dis")); }
        public void Modes_MoreCasinosBtn_NextBtn_UpLegacy() { _nextBtn.StateMachine.SendEvent(new ParamEvent<string>("up_legacy")); }
        public void Modes_MoreCasinosBtn_NextBtn_DisLegacy() { _nextBtn.StateMachine.SendEvent(new ParamEvent<string>("dis_legacy")); }
        public void Modes_MoreCasinosBtn_NextBtn_Hide() { _nextBtn.StateMachine.SendEvent(new ParamEvent<string>("hide")); }
        public Action NextCommand;
        private Button _prevBtn;
        public void Modes_MoreCasinosBtn_PrevBtn_Up() { _prevBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void Modes_MoreCasinosBtn_PrevBtn_Dis() { _prevBtn.StateMachine.SendEvent(new ParamEvent<string>("dis")); }
        public void Modes_MoreCasinosBtn_PrevBtn_Hide() { _prevBtn.StateMachine.SendEvent(new ParamEvent<string>("hide")); }
        public Action PrevCommand;

        public Button Next
        {
            get { return _nextBtn; }
        }

        public Button Prev
        {
            get { return _prevBtn; }
        }

        public Button MoreCasinos
        {
            get { return _moreCasinosBtn; }
        }

        public Button OptionsButton
        {
            get { return _optionBtn; }
        }

        public SceneObject Title
        {
            get { return _title; }
        }

        /// <summary>
        /// Each event starts with a no-op handler that outside code holds no reference to and so
        /// cannot remove, which lets the On* methods raise it without a null check even when nobody
        /// has subscribed.
        /// </summary>
        public event Action<int> RoomSelected = a => { };
        public event Action<int, LabelState> GameSelected = (a, b) => { };
        public event Action SelectorOpen = () => { };

        /// <summary>
        /// Raises RoomSelected with the given id; because it is virtual, a subclass can override it
        /// to act before raising the event or instead of raising it.
        /// </summary>
        public virtual void OnRoomSelected(int roomId)
        {
            RoomSelected(roomId);
        }

        public virtual void OnGameSelected(int roomId, LabelState state)
        {
            GameSelected(roomId, state);
        }

        public virtual void OnSelectorOpen()
        {
            SelectorOpen();
        }

        /// <summary>
        /// The constructor does no lookups of its own; every child field stays null until
        /// InitializeComponents runs.
        /// </summary>
        public RoomSelector(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {

        }

        protected override void InitializeComponents()
        {
            // The lookups must run in this order because each search starts from a parent found
            // earlier: MoreCasinosBtn is searched inside Modes, and the option, next and previous
            // buttons inside MoreCasinosBtn.
            _modes = _sceneObject.FindById<SceneObject>("Modes");
            _moreCasinosBtn = _modes.FindById<Button>("MoreCasinosBtn");
            _moreCasinosBtn.Clicked += () =>
            {
                // The command field is read when the click happens, not when this handler is
                // attached, so a command assigned after initialization still takes effect.
                if (MorecasinosCommand != null)
                    MorecasinosCommand();
            };
            _roomsList = _modes.FindById<SceneObject>("RoomsList");
            _title = _modes.FindById<SceneObject>("Title");
            _optionBtn = _moreCasinosBtn.FindById<Button>("OptionBtn");
            _optionBtn.Clicked += () =>
            {
                if (OptionCommand != null)
                    OptionCommand();
            };
            _nextBtn = _moreCasinosBtn.FindById<Button>("NextBtn");
            _nextBtn.Clicked += () =>
            {
                if (NextCommand != null)
                    NextCommand();
            };
            _prevBtn = _moreCasinosBtn.FindById<Button>("PrevBtn");
            _prevBtn.Clicked += () =>
            {
                if (PrevCommand != null)
                    PrevCommand();
            };
            // The base initialization runs only after every field above has been set.
            base.InitializeComponents();
        }
    }
}
