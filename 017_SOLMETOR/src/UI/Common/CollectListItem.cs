/*
 * Binds a list-row scene to code. InitializeComponents looks up the row's child objects by id,
 * routes clicks on the reject and collect buttons to the public RejectCommand and CollectCommand
 * actions, and creates DataModel for the Coins and Name strings. Each remaining public method
 * pushes one fixed string event into a child's state machine, so callers can change the
 * background, avatar and button looks by name without reaching into the scene objects. The fields,
 * properties and DataModel are only assigned inside InitializeComponents and stay null until it
 * has run.
 */
using System;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using SF.Common.Utils;
using SOLMETOR.Resources.Core;

namespace UI.Common
{
    /// <summary>
    /// Each id passed to FindById below names a child in the scene this attribute points to, so
    /// renaming an object in that scene means changing the matching string here.
    /// </summary>
    [SceneResourceAttribute("UI/Common/sceneCollectListItem.object")]
    public class CollectListItem : UIControl
    {
        /// <summary>
        /// Assigned in InitializeComponents, so it is null until the control has been initialized.
        /// </summary>
        public CollectListItemModel DataModel;
        /// <summary>
        /// Each text value is a string property stored through the base Model's Get and Set under
        /// one fixed brace-wrapped key per property.
        /// </summary>
        public class CollectListItemModel : Model
        {
            static readonly string CoinsKey = "{Coins}";
            static readonly string NameKey = "{Name}";

            public CollectListItemModel(CollectListItem sceneObject) : base(sceneObject) { }

            /// <summary>
            /// Coins is a string, so a numeric amount has to be formatted as text before it is set.
            /// </summary>
            public string Coins { get { return Get(CoinsKey); } set { Set(CoinsKey, value); } }
            public string Name { get { return Get(NameKey); } set { Set(NameKey, value); } }
        }

        SceneObject _bg;
        TtfTextSceneObject _levelText;
        SceneObject _userAva;
        TtfTextSceneObject _nameText;
        Button _rejectBtn;
        Button _collectBtn;
        
        public SceneObject Bg { get { return _bg; } }
        public TtfTextSceneObject NameText { get { return _nameText; } }
        public SceneObject UserAva { get { return _userAva; } }
        /// <summary>
        /// The property is typed as TextRendererSceneObject even though the field holds a
        /// TtfTextSceneObject, so callers see only the base text-renderer members.
        /// </summary>
        public TextRendererSceneObject LevelText { get { return _levelText; } }
        public Button CollectBtn { get { return _collectBtn; } }
        public Button RejectBtn { get { return _rejectBtn; } }
        /// <summary>
        /// Both actions stay null until a caller assigns them, and the click handlers check for
        /// null, so a click before assignment does nothing.
        /// </summary>
        public System.Action CollectCommand;
        public System.Action RejectCommand;

        public CollectListItem(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            
        }
        
        protected override void InitializeComponents()
        {
            _bg = _sceneObject.FindById<SceneObject>("Bg");
            _levelText = _sceneObject.FindById<TtfTextSceneObject>("LevelText");
            _userAva = _sceneObject.FindById<SceneObject>("UserAva");
            _nameText = _sceneObject.FindById<TtfTextSceneObject>("NameText");
            _rejectBtn = _sceneObject.FindById<Button>("RejectBtn");
            // The lambda reads RejectCommand when the click happens, so an action assigned or
            // replaced after initialization takes effect without rewiring the button.
            _rejectBtn.Clicked += () => { if (RejectCommand != null) RejectCommand(); };
            _collectBtn = _sceneObject.FindById<Button>("CollectBtn");
            _collectBtn.Clicked += () => { if (CollectCommand != null) CollectCommand(); };
            // The model is created after all lookups and before the base initialization step, so
            // it already exists while that step runs.
            DataModel = new CollectListItemModel(this);
            base.InitializeComponents();
        }
        
        /// <summary>
        /// The event string is the only link to the background's state machine, so it must match
        /// the event name that machine handles in the scene.
        /// </summary>
        public void Bg_Odd()
        {
            _bg.StateMachine.SendEvent(new ParamEvent<string>("odd"));
        }

        public void Bg_SolmetorGift()
        {
            _bg.StateMachine.SendEvent(new ParamEvent<string>("solmetor_gift"));
        }

        public void Bg_Even()
        {
            _bg.StateMachine.SendEvent(new ParamEvent<string>("even"));
        }

        public void UserAva_UserAva()
        {
            _userAva.StateMachine.SendEvent(new ParamEvent<string>("user_ava"));
        }

        public void UserAva_DefaultAva()
        {
            _userAva.StateMachine.SendEvent(new ParamEvent<string>("default_ava"));
        }

        public void UserAva_RewardForUpdate()
        {
            _userAva.StateMachine.SendEvent(new ParamEvent<string>("reward_for_update"));
        }

        public void UserAva_Option0()
        {
            _userAva.StateMachine.SendEvent(new ParamEvent<string>("option0"));
        }

        public void UserAva_Option1()
        {
            _userAva.StateMachine.SendEvent(new ParamEvent<string>("option1"));
        }

        /// <summary>
        /// The reject button takes only "up" and "hide". The "reject" event further down goes to
        /// the collect button, not to this one.
        /// </summary>
        public void RejectBtn_Up()
        {
            _rejectBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void RejectBtn_Hide()
        {
            _rejectBtn.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }

        public void CollectBtn_Up()
        {
            _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void CollectBtn_Up2()
        {
            _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("up2"));
        }

        public void CollectBtn_Collected()
        {
            _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("collected"));
        }

        public void CollectBtn_Reject()
        {
            _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("reject"));
        }

        public void CollectBtn_UprewardForUpdate()
        {
            _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("upreward_for_update"));
        }

        public void CollectBtn_Hide()
        {
            _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
    }
}
