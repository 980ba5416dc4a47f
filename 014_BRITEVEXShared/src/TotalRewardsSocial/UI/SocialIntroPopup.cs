/*
 * Drives an introduction popup for the social rewards feature that shows one or two loyalty tier
 * badges and a social button. InitializeComponents resolves every element from the scene tree, and
 * the constructor wires the buttons to close the popup with a Result value. The caller then picks
 * one of three Apply…View methods, which chooses a layout and fills in tier names and badge
 * states. After the popup is shown, OnShow reveals the social button container following a wait.
 * Each of the many Show/Hide methods sends one named event to one element's state machine, and
 * Dispose unloads the popup's content manager.
 */
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using BRITEVEX.Shared.Loyalty;

namespace BRITEVEX.Shared.TotalRewardsSocial.UI
{
    [SF.Common.UI.SceneResource("Popups/SocialIntroScreen/SocialIntroPopup@.object")]
    public class SocialIntroPopup : SF.Common.UI.Popup<SocialIntroPopup.Result>
    {
        /// <summary>
        /// This is the value the popup closes with. The constructor's handlers produce
        /// KeepSpinning, LearnMore and OpenWidget, while the close button is handed to
        /// HandleCloseButton instead.
        /// </summary>
        public enum Result
        {
            KeepSpinning,
            LearnMore,
            OpenWidget,
            FacebookEnable,
            TelraniaLogin
        }

        private SceneObject _light;
        private SceneObject _content;
        private SceneObject _socialButtonContainer;
        private Button _lightBtn;
        private Button _learnMoreTxtBtn;
        private TextRendererSceneObject _line4Txt;
        private SceneObject _statuses;
        private SceneObject _centerStatus;
        private SceneObject _centerStatusWithoutName;
        private Button _learnMoreBtn;
        private Button _closeBtn;
        private Button _keepSpinningBtn;
        private TextRendererSceneObject _topTitleTxt;
        private MultilineTextRendererSceneObject _lineTxt3;
        private MultilineTextRendererSceneObject _lineTxt2;
        private MultilineTextRendererSceneObject _lineTxt1;
        private SceneObject _trsNotification;
        private Button _socialButton;
        private TextRendererSceneObject _btnName;
        private SceneObject _rightStatus;
        private SceneObject _leftStatus;
        private TtfTextSceneObject _nameTxt;
        private TextRendererSceneObject _trsNumberTxt;
        /// <summary>
        /// _status sits inside the social button rather than at the root, and every Apply…View
        /// method sets it to the current tier.
        /// </summary>
        private SceneObject _status;
        private MultilineTextRendererSceneObject _centerStatusStatusTxt1;
        private MultilineTextRendererSceneObject _centerStatusWithoutNameStatusTxt1;
        private MultilineTextRendererSceneObject _centerStatusStatusTxt;
        private MultilineTextRendererSceneObject _centerStatusWithoutNameStatusTxt;
        private MultilineTextRendererSceneObject _rightStatusStatusTxt;
        private MultilineTextRendererSceneObject _leftStatusStatusTxt;

        public SocialIntroPopup(SceneObject rootSceneObject,
            IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
            // The body reads button fields that only InitializeComponents assigns, so those fields
            // must already be set when it runs.
            HandleCloseButton(_closeBtn);

            _keepSpinningBtn.Clicked += () => DoClose(Result.KeepSpinning);
            // The main Learn More button and the text-style one both close with LearnMore, so
            // callers cannot tell which was pressed.
            _learnMoreBtn.Clicked += () => DoClose(Result.LearnMore);
            _learnMoreTxtBtn.Clicked += () => DoClose(Result.LearnMore);
            _socialButton.Clicked += () => DoClose(Result.OpenWidget);
        }

        /// <summary>
        /// Selects the single-badge layout without a name, then labels the centre badge and sets it
        /// and the social button badge to the same tier. ToStatusName throws
        /// ArgumentOutOfRangeException for a tier it does not list. Because it runs after the
        /// layout event, that event has already been sent when it throws.
        /// </summary>
        public void ApplyNewUserView(LoyaltyStatus status)
        {
            Content_ShowOneStatusWithoutName();
            _centerStatusWithoutNameStatusTxt.Text = status.ToStatusName();
            _centerStatusWithoutName.PostStateMachineEvent(status.ToState());
            _status.PostStateMachineEvent(status.ToState());
        }
        /// <summary>
        /// Uses the single-badge layout with the user's name followed by a comma, and a null
        /// userName yields just ",". Here ToStatusName runs before the layout event, so an unlisted
        /// tier throws after the name is set but before the layout changes.
        /// </summary>
        public void ApplyTelraniaUserView(LoyaltyStatus status, string userName)
        {
            _nameTxt.Text = userName + ",";
            _centerStatusStatusTxt.Text = status.ToStatusName();
            Content_ShowOneStatus();
            _centerStatus.PostStateMachineEvent(status.ToState());
            _status.PostStateMachineEvent(status.ToState());
        }
        /// <summary>
        /// Uses the two-badge layout. The left badge gets oldStatus and the right badge gets
        /// status, while the Statuses group and the social button badge follow the new tier. For
        /// example, oldStatus Silver and status Gold send ShowSilver to the left badge and ShowGold
        /// to the right badge, the group and the button badge.
        /// </summary>
        public void ApplyRenvatraUserView(LoyaltyStatus oldStatus, LoyaltyStatus status)
        {
            Content_ShowTwoStatuses();
            _leftStatusStatusTxt.Text = oldStatus.ToStatusName();
            _rightStatusStatusTxt.Text = status.ToStatusName();
            _leftStatus.PostStateMachineEvent(oldStatus.ToState());
            _rightStatus.PostStateMachineEvent(status.ToState());
            _statuses.PostStateMachineEvent(status.ToState());
            _status.PostStateMachineEvent(status.ToState());
        }

        /// <summary>
        /// This method is async void, so the caller cannot await it or catch an exception thrown
        /// after the await. The social button container appears only once GameTimer.Wait(500,
        /// FramePulse) completes.
        /// </summary>
        public override async void OnShow()
        {
            await GameTimer.Wait(500, FramePulse);
            SocialButtonContainer_ShowElement();
        }

        /// <summary>
        /// Base cleanup runs first. ContentManager.UnLoad is called only when disposing is true,
        /// that is on an explicit Dispose and not on a finalizer pass.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                ContentManager.UnLoad();
            }
        }

        /// <summary>
        /// Each helper from here on sends one string event to one element's state machine, and that
        /// string must match an event the element's state machine in the scene resource handles.
        /// </summary>
        public void Light_ShowElement()
        {
          _light.StateMachine.SendEvent(new ParamEvent<string>("ShowElement"));
        }
                 
        public void Light_HideElement()
        {
          _light.StateMachine.SendEvent(new ParamEvent<string>("HideElement"));
        }
                 
        /// <summary>
        /// The three Content_ events select the layouts the Apply…View methods use: one badge
        /// without a name, two badges, or one badge with a name.
        /// </summary>
        public void Content_ShowOneStatusWithoutName()
        {
          _content.StateMachine.SendEvent(new ParamEvent<string>("ShowOneStatusWithoutName"));
        }
                 
        public void Content_ShowTwoStatuses()
        {
          _content.StateMachine.SendEvent(new ParamEvent<string>("ShowTwoStatuses"));
        }
                 
        public void Content_ShowOneStatus()
        {
          _content.StateMachine.SendEvent(new ParamEvent<string>("ShowOneStatus"));
        }
                 
        /// <summary>
        /// Each tier helper for a badge sends the same string ToState returns for that tier, so
        /// Statuses_ShowGold sends what LoyaltyStatus.Gold.ToState() returns. No helper exists for
        /// BlackDiamond, so its ShowBlackDiamond event reaches a badge only through ToState.
        /// </summary>
        public void Statuses_ShowDiamond()
        {
          _statuses.StateMachine.SendEvent(new ParamEvent<string>("ShowDiamond"));
        }
                 
        public void Statuses_ShowGold()
        {
          _statuses.StateMachine.SendEvent(new ParamEvent<string>("ShowGold"));
        }
                 
        public void Statuses_ShowPlatinum()
        {
          _statuses.StateMachine.SendEvent(new ParamEvent<string>("ShowPlatinum"));
        }
                 
        public void Statuses_ShowSilver()
        {
          _statuses.StateMachine.SendEvent(new ParamEvent<string>("ShowSilver"));
        }
                 
        public void Statuses_ShowBronze()
        {
          _statuses.StateMachine.SendEvent(new ParamEvent<string>("ShowBronze"));
        }
                 
        public void Statuses_ShowRoyalDiamond()
        {
          _statuses.StateMachine.SendEvent(new ParamEvent<string>("ShowRoyalDiamond"));
        }
                 
        public void RightStatus_ShowDiamond()
        {
          _rightStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowDiamond"));
        }
                 
        public void RightStatus_ShowGold()
        {
          _rightStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowGold"));
        }
                 
        public void RightStatus_ShowPlatinum()
        {
          _rightStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowPlatinum"));
        }
                 
        public void RightStatus_ShowSilver()
        {
          _rightStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowSilver"));
        }
                 
        public void RightStatus_ShowBronze()
        {
          _rightStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowBronze"));
        }
                 
        public void RightStatus_ShowRoyalDiamond()
        {
          _rightStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowRoyalDiamond"));
        }
                 
        public void LeftStatus_ShowDiamond()
        {
          _leftStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowDiamond"));
        }
                 
        public void LeftStatus_ShowGold()
        {
          _leftStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowGold"));
        }
                 
        public void LeftStatus_ShowPlatinum()
        {
          _leftStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowPlatinum"));
        }
                 
        public void LeftStatus_ShowSilver()
        {
          _leftStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowSilver"));
        }
                 
        public void LeftStatus_ShowBronze()
        {
          _leftStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowBronze"));
        }
                 
        public void LeftStatus_ShowRoyalDiamond()
        {
          _leftStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowRoyalDiamond"));
        }
                 
        public void CenterStatus_ShowDiamond()
        {
          _centerStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowDiamond"));
        }
                 
        public void CenterStatus_ShowGold()
        {
          _centerStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowGold"));
        }
                 
        public void CenterStatus_ShowPlatinum()
        {
          _centerStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowPlatinum"));
        }
                 
        public void CenterStatus_ShowSilver()
        {
          _centerStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowSilver"));
        }
                 
        public void CenterStatus_ShowBronze()
        {
          _centerStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowBronze"));
        }
                 
        public void CenterStatus_ShowRoyalDiamond()
        {
          _centerStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowRoyalDiamond"));
        }
                 
        public void CenterStatusWithoutName_ShowDiamond()
        {
          _centerStatusWithoutName.StateMachine.SendEvent(new ParamEvent<string>("ShowDiamond"));
        }
                 
        public void CenterStatusWithoutName_ShowGold()
        {
          _centerStatusWithoutName.StateMachine.SendEvent(new ParamEvent<string>("ShowGold"));
        }
                 
        public void CenterStatusWithoutName_ShowPlatinum()
        {
          _centerStatusWithoutName.StateMachine.SendEvent(new ParamEvent<string>("ShowPlatinum"));
        }
                 
        public void CenterStatusWithoutName_ShowSilver()
        {
          _centerStatusWithoutName.StateMachine.SendEvent(new ParamEvent<string>("ShowSilver"));
        }
                 
        public void CenterStatusWithoutName_ShowBronze()
        {
          _centerStatusWithoutName.StateMachine.SendEvent(new ParamEvent<string>("ShowBronze"));
        }
                 
        public void CenterStatusWithoutName_ShowRoyalDiamond()
        {
          _centerStatusWithoutName.StateMachine.SendEvent(new ParamEvent<string>("ShowRoyalDiamond"));
        }
                 
        /// <summary>
        /// OnShow calls this after its wait, and SocialButtonContainer_HideElement is the matching
        /// hide event.
        /// </summary>
        public void SocialButtonContainer_ShowElement()
        {
          _socialButtonContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowElement"));
        }
                 
        public void SocialButtonContainer_HideElement()
        {
          _socialButtonContainer.StateMachine.SendEvent(new ParamEvent<string>("HideElement"));
        }
                 
        /// <summary>
        /// The notification element inside the social button container has big, small and hidden
        /// events, and _trsNumberTxt lives inside it.
        /// </summary>
        public void TrsNotification_ShowBig()
        {
          _trsNotification.StateMachine.SendEvent(new ParamEvent<string>("ShowBig"));
        }
                 
        public void TrsNotification_ShowSmall()
        {
          _trsNotification.StateMachine.SendEvent(new ParamEvent<string>("ShowSmall"));
        }
                 
        public void TrsNotification_HideElement()
        {
          _trsNotification.StateMachine.SendEvent(new ParamEvent<string>("HideElement"));
        }
                 
        public void Status_ShowDiamond()
        {
          _status.StateMachine.SendEvent(new ParamEvent<string>("ShowDiamond"));
        }
                 
        public void Status_ShowGold()
        {
          _status.StateMachine.SendEvent(new ParamEvent<string>("ShowGold"));
        }
                 
        public void Status_ShowPlatinum()
        {
          _status.StateMachine.SendEvent(new ParamEvent<string>("ShowPlatinum"));
        }
                 
        public void Status_ShowSilver()
        {
          _status.StateMachine.SendEvent(new ParamEvent<string>("ShowSilver"));
        }
                 
        /// <summary>
        /// Only _status has an UnderMaintenance helper, and ToState never returns this event name.
        /// </summary>
        public void Status_ShowUnderMaintenance()
        {
          _status.StateMachine.SendEvent(new ParamEvent<string>("ShowUnderMaintenance"));
        }
                 
        public void Status_ShowBronze()
        {
          _status.StateMachine.SendEvent(new ParamEvent<string>("ShowBronze"));
        }
                 
        public void Status_ShowRoyalDiamond()
        {
          _status.StateMachine.SendEvent(new ParamEvent<string>("ShowRoyalDiamond"));
        }
                 
        protected override void InitializeComponents()
        {
        // Parents are resolved before their children because each nested lookup searches inside an
        // element already found. So _light comes before _lightBtn, _content before its buttons and
        // badges, _statuses before the left and right badges, and _socialButton before _status.
        _light = _sceneObject.FindById<SceneObject>("Light");
        _content = _sceneObject.FindById<SceneObject>("Content");
        _socialButtonContainer = _sceneObject.FindById<SceneObject>("SocialButtonContainer");
        _lightBtn = _light.FindById<Button>("LightBtn");
        _learnMoreTxtBtn = _content.FindById<Button>("LearnMoreTxtBtn");
        _line4Txt = _content.FindById<TextRendererSceneObject>("Line4Txt");
        _statuses = _content.FindById<SceneObject>("Statuses");
        _centerStatus = _content.FindById<SceneObject>("CenterStatus");
        _centerStatusWithoutName = _content.FindById<SceneObject>("CenterStatusWithoutName");
        _learnMoreBtn = _content.FindById<Button>("LearnMoreBtn");
        _closeBtn = _content.FindById<Button>("CloseBtn");
        _keepSpinningBtn = _content.FindById<Button>("KeepSpinningBtn");
        _topTitleTxt = _content.FindById<TextRendererSceneObject>("TopTitleTxt");
        _lineTxt3 = _content.FindById<MultilineTextRendererSceneObject>("LineTxt3");
        _lineTxt2 = _content.FindById<MultilineTextRendererSceneObject>("LineTxt2");
        _lineTxt1 = _content.FindById<MultilineTextRendererSceneObject>("LineTxt1");
        _trsNotification = _socialButtonContainer.FindById<SceneObject>("TrsNotification");
        _socialButton = _socialButtonContainer.FindById<Button>("SocialButton");
        // BtnName is taken from the text-style Learn More button, not from LearnMoreBtn or the
        // social button.
        _btnName = _learnMoreTxtBtn.FindById<TextRendererSceneObject>("BtnName");
        _rightStatus = _statuses.FindById<SceneObject>("RightStatus");
        _leftStatus = _statuses.FindById<SceneObject>("LeftStatus");
        _nameTxt = _centerStatus.FindById<TtfTextSceneObject>("NameTxt");
        _trsNumberTxt = _trsNotification.FindById<TextRendererSceneObject>("TrsNumberTxt");
        _status = _socialButton.FindById<SceneObject>("Status");
        // CenterStatus and CenterStatusWithoutName each hold children named StatusTxt and
        // StatusTxt1, and searching from each parent is what tells these same-named children
        // apart.
        _centerStatusStatusTxt1 = _centerStatus.FindById<MultilineTextRendererSceneObject>("StatusTxt1");
        _centerStatusWithoutNameStatusTxt1 = _centerStatusWithoutName.FindById<MultilineTextRendererSceneObject>("StatusTxt1");
        _centerStatusStatusTxt = _centerStatus.FindById<MultilineTextRendererSceneObject>("StatusTxt");
        _centerStatusWithoutNameStatusTxt = _centerStatusWithoutName.FindById<MultilineTextRendererSceneObject>("StatusTxt");
        // The left and right badges also share the child name StatusTxt, and they are resolved the
        // same way from their own parents.
        _rightStatusStatusTxt = _rightStatus.FindById<MultilineTextRendererSceneObject>("StatusTxt");
        _leftStatusStatusTxt = _leftStatus.FindById<MultilineTextRendererSceneObject>("StatusTxt");
            base.InitializeComponents();
        }
    }
}
