/*
 * Wraps one row of a friends picker, loaded from its scene resource, as a UI control.
 * InitializeComponents finds the row's children by id, hooks the send button's click to the
 * SendCommand delegate and creates the DataModel that carries the friend's name. Each remaining
 * public method pushes one named event into a child's state machine to switch its look. Callers
 * set data through DataModel and visuals through these methods, and both work only after
 * initialization.
 */
using SOLMETOR.Resources.Core;
using Evtero;
using Evtero.Components;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.UI;
using System;

namespace UI.Common
{
    [SceneResource("UI/Common/sceneFriendsPickerItem.object", ScreenConstructor.UI)]
    public class FriendsPickerItem : UIControl
    {
        /// <summary>
        /// Background that receives the odd, even and solmetor_gift events; it is reached only
        /// through the Bg_ methods.
        /// </summary>
        private SceneObject _bg;

        private SceneObject _userAva;
        public SceneObject UserAva { get { return _userAva; } }

        private CheckBox _selectChb;
        public CheckBox AddFriendCheckbox { get { return _selectChb; } }

        private Button _sendBtn;
        public Button SendBtn { get { return _sendBtn; } }
        /// <summary>
        /// Read on each click of the send button, so it can be assigned or replaced at any time
        /// after InitializeComponents; while it is null a click does nothing.
        /// </summary>
        public Action SendCommand;

        private TtfTextSceneObject _nameText;
        public TtfTextSceneObject NameText { get { return _nameText; } }

        private SceneObject _info;

        /// <summary>
        /// Holds the row's bound values; Name is stored under the key "{Name}" through the base
        /// Model's Get and Set.
        /// </summary>
        public class FriendsPickerItemModel : Model
        {
            public FriendsPickerItemModel(FriendsPickerItem sceneObject) : base(sceneObject)
            {
            }

            private static readonly string NameKey = "{Name}";
            public string Name
            {
                get { return Get(NameKey); }
                set { Set(NameKey, value); }
            }
        }

        /// <summary>
        /// Null until InitializeComponents has run.
        /// </summary>
        public FriendsPickerItemModel DataModel;

        public FriendsPickerItem(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }

        /// <summary>
        /// Resolves each child by its id and keeps it in a field; the properties return null, and
        /// the state methods throw, until this has run.
        /// </summary>
        protected override void InitializeComponents()
        {
            _bg = _sceneObject.FindById<SceneObject>("Bg");

            _userAva = _sceneObject.FindById<SceneObject>("UserAva");

            _selectChb = _sceneObject.FindById<CheckBox>("SelectChb");

            _sendBtn = _sceneObject.FindById<Button>("SendBtn");
            _sendBtn.Clicked += () =>
            {
                if (SendCommand != null)
                    SendCommand();
            };

            _nameText = _sceneObject.FindById<TtfTextSceneObject>("NameText");

            _info = _sceneObject.FindById<SceneObject>("Info");

            DataModel = new FriendsPickerItemModel(this);

            base.InitializeComponents();
        }

        #region Bg Versions: SolmetorGift, Odd, Even

        /// <summary>
        /// Each Bg_ method sends one event string to the background's state machine, matching the
        /// strings in the region header.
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

        #endregion

        #region UserAva Versions: default_ava, option0, option1, reward_for_update, user_ava

        /// <summary>
        /// Each UserAva_ method sends one of the five avatar events listed in the region header.
        /// </summary>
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

        #endregion

        #region SelectChb Versions: dis, up

        /// <summary>
        /// The checkbox's up and dis events are sent to the CheckBox's own state machine, separate
        /// from its checked value.
        /// </summary>
        public void SelectChb_Up() 
        { 
            _selectChb.StateMachine.SendEvent(new ParamEvent<string>("up")); 
        }
        public void SelectChb_Dis()
        { 
            _selectChb.StateMachine.SendEvent(new ParamEvent<string>("dis")); 
        }

        #endregion

        #region SendBtn Versions: up

        public void SendBtn_Up() { _sendBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }

        #endregion

        #region Info Versions: hide, show

        public void Info_Hide() { _info.StateMachine.SendEvent(new ParamEvent<string>("hide")); }
        public void Info_Show() { _info.StateMachine.SendEvent(new ParamEvent<string>("show")); }

        #endregion
    }
}
