/*
 * Binds a selectable list-row scene to code. InitializeComponents finds the background, avatar,
 * name and level texts, the select checkbox, the free-coins button and the Place and Info groups
 * by id, wires the button's click to FreecoinsCommand and creates DataModel for Level and Name.
 * PlaceText is searched inside Place rather than from the root, so Place has to be found first.
 * Each public method sends one fixed string event to a child's state machine, which lets callers
 * switch backgrounds, avatar variants, control states and place badges.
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
    /// The ids looked up in InitializeComponents refer to objects in the scene named by this
    /// attribute, and they have to stay in step with it.
    /// </summary>
    [SceneResourceAttribute("UI/Common/sceneSendListItem.object")]
    public class SendListItem : UIControl
    {
        /// <summary>
        /// Null until InitializeComponents has run.
        /// </summary>
        public SendListItemModel DataModel;
        public class SendListItemModel : Model
        {
            static readonly string LevelKey = "{Level}";
            static readonly string NameKey = "{Name}";

            public SendListItemModel(SendListItem sceneObject) : base(sceneObject) { }

            /// <summary>
            /// Level is held as text, so a numeric level must be converted to a string before it is
            /// assigned.
            /// </summary>
            public string Level { get { return Get(LevelKey); } set { Set(LevelKey, value); } }
            public string Name { get { return Get(NameKey); } set { Set(NameKey, value); } }
        }

        SceneObject _bg;
        BitmapTextSceneObject _levelText;
        SceneObject _userAva;
        TtfTextSceneObject _nameText;
        CheckBox _selectChb;
        Button _freeCoinsBtn;
        SceneObject _place;
        SceneObject _info;
        BitmapTextSceneObject _placeText;
        
        public SceneObject UserAva { get { return _userAva; } }
        /// <summary>
        /// Named after its type, this property returns the SelectChb checkbox.
        /// </summary>
        public CheckBox CheckBox { get { return _selectChb; } }
        /// <summary>
        /// Returns the PlaceText text inside the Place group, not the group itself.
        /// Place_PrizePlace and Place_OtherPlace drive the group's state machine instead.
        /// </summary>
        public TextRendererSceneObject Place { get { return _placeText; } }
        /// <summary>
        /// Returns the name text object. It is separate from DataModel.Name, which holds the name
        /// string through the model.
        /// </summary>
        public TtfTextSceneObject Name { get { return _nameText; } }
        public Button FreeCoinsBtn { get { return _freeCoinsBtn; } }
        /// <summary>
        /// Stays null until assigned. The click lambda checks it when the click happens, so a click
        /// before assignment does nothing and a later assignment needs no rewiring.
        /// </summary>
        public System.Action FreecoinsCommand;
        public SendListItem(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            
        }
        
        protected override void InitializeComponents()
        {
            _bg = _sceneObject.FindById<SceneObject>("Bg");
            _levelText = _sceneObject.FindById<BitmapTextSceneObject>("LevelText");
            _userAva = _sceneObject.FindById<SceneObject>("UserAva");
            _nameText = _sceneObject.FindById<TtfTextSceneObject>("NameText");
            _selectChb = _sceneObject.FindById<CheckBox>("SelectChb");
            _freeCoinsBtn = _sceneObject.FindById<Button>("FreeCoinsBtn");
            _freeCoinsBtn.Clicked += () => { if (FreecoinsCommand != null) FreecoinsCommand(); };
            _place = _sceneObject.FindById<SceneObject>("Place");
            _info = _sceneObject.FindById<SceneObject>("Info");
            // Searched under _place, so the Place lookup just above must run first.
            _placeText = _place.FindById<BitmapTextSceneObject>("PlaceText");
            DataModel = new SendListItemModel(this);
            base.InitializeComponents();
        }
        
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
        /// The checkbox and the free-coins button both accept "dis". Each call reaches only the
        /// state machine it is sent to.
        /// </summary>
        public void SelectChb_Up()
        {
            _selectChb.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void SelectChb_Dis()
        {
            _selectChb.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }

        public void FreeCoinsBtn_Up()
        {
            _freeCoinsBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void FreeCoinsBtn_Dis()
        {
            _freeCoinsBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }

        /// <summary>
        /// The two Place methods switch the same group between its prize and other looks, and the
        /// PlaceText inside it is reached through the Place property.
        /// </summary>
        public void Place_PrizePlace()
        {
            _place.StateMachine.SendEvent(new ParamEvent<string>("prize_place"));
        }

        public void Place_OtherPlace()
        {
            _place.StateMachine.SendEvent(new ParamEvent<string>("other_place"));
        }

        /// <summary>
        /// Info has no public accessor, so these two methods are the only way shown to change that
        /// group.
        /// </summary>
        public void Info_Hide()
        {
            _info.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }

        public void Info_Show()
        {
            _info.StateMachine.SendEvent(new ParamEvent<string>("show"));
        }
    }
}
