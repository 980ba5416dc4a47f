/*
 * Binds a settings screen built from a scene resource to code, with buttons, two checkboxes, text
 * labels and a mode element holding an avatar, a name, a sign-out button and a connect button.
 * InitializeComponents looks each object up by id and hooks every button's Clicked event to a
 * matching public Action field, which callers assign to react to clicks. Properties let callers
 * set the displayed name and reach the avatar, invite and upgrade buttons and both checkboxes. The
 * remaining public methods send named string events to the controls' state machines to switch
 * their visual state. InitializeComponents must have run before any property or state method is
 * used, because all of them read the looked-up fields.
 */
using System;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using Button = Evtero.Scene.V2.Widgets.Button;

namespace UI.Common
{
    /// <summary>
    /// The attribute ties this control to a scene resource path and a ScreenConstructor option; the
    /// path string is kept exactly as written.
    /// </summary>
    [SceneResource("UI/Common/sceneSettings@.object", ScreenConstructor.WithContentManager)]
    public class Settings : UIControl
    {
        Button _closeBtn;
        /// <summary>
        /// Each public Action field defaults to null, so a click does nothing until a caller
        /// assigns the matching command.
        /// </summary>
        public Action CloseCommand;
        NinePatchSceneObject _titleBg;
        Button _communityBtn;
        public Action CommunityCommand;
        Button _upgradeVersionBtn;
        public Action UpgradeversionCommand;
        CheckBox _screenLockCheckbox;
        CheckBox _notificationCheckbox;
        Button _inviteBtn;
        public Action InviteCommand;
        Button _getCoinsBtn;
        public Action GetcoinsCommand;
        BitmapTextSceneObject _notificationTxt;
        BitmapTextSceneObject _inviteTxt;
        BitmapTextSceneObject _screenLockTxt;
        BitmapTextSceneObject _getCoinsTxt;
        SceneObject _modeElement;
        BitmapTextSceneObject _titleText;
        SceneObject _userAva;
        Button _signOutBtn;
        public Action SignoutCommand;
        TtfTextSceneObject _nameTxt;
        Button _connectBtn;
        public Action ConnectCommand;
        BitmapTextSceneObject _screenLockCheckboxBtnName;
        BitmapTextSceneObject _notificationCheckboxBtnName;
        BitmapTextSceneObject _inviteBtnBtnName;
        BitmapTextSceneObject _getCoinsBtnBtnName;
        NinePatchSceneObject _inviteBtnBtnBg;
        NinePatchSceneObject _getCoinsBtnBtnBg;
        NinePatchSceneObject _btnBg;
        BitmapTextSceneObject _btnName;

        /// <summary>
        /// Write-only, and it relies on _nameTxt, which is assigned only in InitializeComponents;
        /// the value goes through SetTrimmedText, not straight to the text object.
        /// </summary>
        public string NameText
        {
            set
            {
                _nameTxt.SetTrimmedText(value);
            }

		}

        /// <summary>
        /// These getters return the looked-up objects so callers can work on them directly, and
        /// they return null until InitializeComponents has run.
        /// </summary>
        public SceneObject UserAva
        {
            get
            {
                return _userAva;
            }

        }

        public Button InviteButton
        {
            get
            {
                return _inviteBtn;
            }

        }

        public Button UpgradeVersionBtn
        {
            get
            {
                return _upgradeVersionBtn;
            }

        }

        public CheckBox ScreenLockCheckbox
        {
            get
            {
                return _screenLockCheckbox;
            }

        }

        public CheckBox NotificationCheckbox
        {
            get
            {
                return _notificationCheckbox;
            }

        }

        /// <summary>
        /// All construction is left to UIControl; the fields are filled later by
        /// InitializeComponents, not here.
        /// </summary>
        public Settings(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }

        /// <summary>
        /// Resolves every scene object by id and attaches the click handlers, then hands over to
        /// the base class.
        /// </summary>
        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // The handler reads CloseCommand at click time, so a command assigned after
            // initialization is still invoked; the null check skips the call while it is
            // unassigned. The same pattern is used for every button below.
            _closeBtn.Clicked += () =>
            {
                if (CloseCommand != null)
                {
                    CloseCommand();
                }

            };
            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            _communityBtn = _sceneObject.FindById<Button>("CommunityBtn");
            _communityBtn.Clicked += () =>
            {
                if (CommunityCommand != null)
                {
                    CommunityCommand();
                }

            };
            _upgradeVersionBtn = _sceneObject.FindById<Button>("UpgradeVersionBtn");
            _upgradeVersionBtn.Clicked += () =>
            {
                if (UpgradeversionCommand != null)
                {
                    UpgradeversionCommand();
                }

            };
            _screenLockCheckbox = _sceneObject.FindById<CheckBox>("ScreenLockCheckbox");
            _notificationCheckbox = _sceneObject.FindById<CheckBox>("NotificationCheckbox");
            _inviteBtn = _sceneObject.FindById<Button>("InviteBtn");
            _inviteBtn.Clicked += () =>
            {
                if (InviteCommand != null)
                {
                    InviteCommand();
                }

            };
            _getCoinsBtn = _sceneObject.FindById<Button>("GetCoinsBtn");
            _getCoinsBtn.Clicked += () =>
            {
                if (GetcoinsCommand != null)
                {
                    GetcoinsCommand();
                }

            };
            _notificationTxt = _sceneObject.FindById<BitmapTextSceneObject>("NotificationTxt");
            _inviteTxt = _sceneObject.FindById<BitmapTextSceneObject>("InviteTxt");
            _screenLockTxt = _sceneObject.FindById<BitmapTextSceneObject>("ScreenLockTxt");
            _getCoinsTxt = _sceneObject.FindById<BitmapTextSceneObject>("GetCoinsTxt");
            // ModeElement must be found before the next lookups, because UserAva, SignOutBtn,
            // NameTxt and ConnectBtn are searched inside it rather than in the whole scene.
            _modeElement = _sceneObject.FindById<SceneObject>("ModeElement");
            _titleText = _sceneObject.FindById<BitmapTextSceneObject>("TitleText");
            _userAva = _modeElement.FindById<SceneObject>("UserAva");
            _signOutBtn = _modeElement.FindById<Button>("SignOutBtn");
            _signOutBtn.Clicked += () =>
            {
                if (SignoutCommand != null)
                {
                    SignoutCommand();
                }

            };
            _nameTxt = _modeElement.FindById<TtfTextSceneObject>("NameTxt");
            _connectBtn = _modeElement.FindById<Button>("ConnectBtn");
            _connectBtn.Clicked += () =>
            {
                if (ConnectCommand != null)
                {
                    ConnectCommand();
                }

            };
            // The ids "BtnName" and "BtnBg" recur in several controls, so each search is scoped to
            // its owning checkbox or button to get that control's own child.
            _screenLockCheckboxBtnName = _screenLockCheckbox.FindById<BitmapTextSceneObject>("BtnName");
            _notificationCheckboxBtnName = _notificationCheckbox.FindById<BitmapTextSceneObject>("BtnName");
            _inviteBtnBtnName = _inviteBtn.FindById<BitmapTextSceneObject>("BtnName");
            _getCoinsBtnBtnName = _getCoinsBtn.FindById<BitmapTextSceneObject>("BtnName");
            _inviteBtnBtnBg = _inviteBtn.FindById<NinePatchSceneObject>("BtnBg");
            _getCoinsBtnBtnBg = _getCoinsBtn.FindById<NinePatchSceneObject>("BtnBg");
            _btnBg = _signOutBtn.FindById<NinePatchSceneObject>("BtnBg");
            _btnName = _signOutBtn.FindById<BitmapTextSceneObject>("BtnName");

            // Runs after this class's own lookups, so the fields are already assigned when the
            // base step runs.
            base.InitializeComponents();
        }

		/// <summary>
		/// The "up" and "dis" events are interpreted by the button's state machine defined in the
		/// scene; this method only sends the event and changes no field.
		/// </summary>
		public void CloseBtn_Up()
        {
            _closeBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
        }

        public void CloseBtn_Dis()
        {
            _closeBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("dis"));
        }

        public void CommunityBtn_Up()
        {
            _communityBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
        }

        public void CommunityBtn_Dis()
        {
            _communityBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("dis"));
        }

        public void UpgradeVersionBtn_Up()
        {
            _upgradeVersionBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
        }

        public void UpgradeVersionBtn_Dis()
        {
            _upgradeVersionBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("dis"));
        }

        /// <summary>
        /// The two checkboxes only have an "up" method here; there is no "dis" method for them.
        /// </summary>
        public void ScreenLockCheckbox_Up()
        {
            _screenLockCheckbox.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
        }

        public void NotificationCheckbox_Up()
        {
            _notificationCheckbox.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
        }

        public void InviteBtn_Up()
        {
            _inviteBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
        }

        public void InviteBtn_Dis()
        {
            _inviteBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("dis"));
        }

        public void GetCoinsBtn_Up()
        {
            _getCoinsBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
        }

        public void GetCoinsBtn_Dis()
        {
            _getCoinsBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("dis"));
        }
		/// <summary>
		/// Sends "show_logout" to the mode element, the parent of the avatar, name, sign-out and
		/// connect objects; ModeElement_ShowLogin sends "show_login" to the same state machine.
		/// </summary>
		public void ModeElement_ShowLogout()
        {
            _modeElement.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_logout"));
        }

        public void ModeElement_ShowLogin()
        {
            _modeElement.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_login"));
        }

        /// <summary>
        /// The sign-out and connect buttons inside the mode element only get an "up" method; there
        /// is no "dis" method for them.
        /// </summary>
        public void ModeElement_SignOutBtn_Up()
        {
            _signOutBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
        }

        public void ModeElement_ConnectBtn_Up()
        {
            _connectBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
        }

    }
}
