/*
 * Shows a purchase-success popup whose layout is driven by named events sent to the state machines
 * of scene objects found by id. InitializeComponents resolves the object tree from Content down to
 * each box, and the constructor wires the close and OK buttons to close the popup. Callers then
 * fill text and pick layouts through ApplyBenefits, WithCoinsAmount, ApplyTotalRewardsSocialView
 * and the per-object Show methods. The status button in the collect-all box raises StatusClicked
 * unless maintenance mode was passed. Disposing also unloads the content manager.
 */
using System;
using Evtero;
using Evtero.Content;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using BRITEVEX.Shared.Benefits;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.TotalRewardsSocial.UI;
using Evtero.Events;
namespace BRITEVEX.Shared.Payments.View
{
    [SceneResource("Popups/PurchasePopups/scenePurchasePopup@.object", ScreenConstructor.Object)]
    public class SuccessPaymentPopup : Popup<Unit>, IBenefitContainer
    {
        private SceneObject _content;
        private Button      _okBtn;
        private Button      _closeBtn;
        private SceneObject _newBoxesContainer;
        private TextRendererSceneObject _line1Txt;

        private SceneObject _boxContainer;
        private SceneObject _rewardBox;
        private SceneObject _collectAllBox;
        private SceneObject _statusBonusBoxCollectAll;
        private SceneObject _powerBox;
        private SceneObject _statusBonusBox;
        private SceneObject _coinsBox;

        private TextRendererSceneObject _rewardAmountTxt;
        private TextRendererSceneObject _coinsAmountTxt;

        /// <summary>
        /// The three status buttons come from different boxes, and only the collect-all one gets a
        /// handler, in ApplyTotalRewardsSocialView.
        /// </summary>
        private Button _rewardBoxStatusButton;
        private Button _statusBonusBoxCollectAllStatusButton;
        private Button _statusBonusBoxStatusButton;

        private SceneObject _statusBonusBoxCollectAllSocialStatus;
        private SceneObject _statusBonusBoxSocialStatus;

        private TextRendererSceneObject _statusBonusBoxCollectAllStatusAmountTxt;
        private TextRendererSceneObject _statusBonusBoxStatusAmountTxt;

        /// <summary>
        /// Only the length of benefits picks the layout, and the entries are not read. A length of
        /// 2, 3 or 4 selects the matching NewBoxesContainer state, and then Content switches to its
        /// new view. Any other length, including 0, throws NotSupportedException before Content
        /// changes, and a null array fails on Length.
        /// </summary>
        public void ApplyBenefits(BenefitType[] benefits)
        {
            switch (benefits.Length)
            {
                case 2:
                    NewBoxesContainer_ShowTwoBoxes();
                    break;

                case 3:
                    NewBoxesContainer_ShowThreeBoxes();
                    break;

                case 4:
                    NewBoxesContainer_ShowFourBoxes();
                    break;

                default:
                    throw new NotSupportedException();
            }

            Content_ShowNew();
        }

        /// <summary>
        /// Starts with an empty delegate, so it can be raised with no subscribers.
        /// </summary>
        public event Action StatusClicked = delegate { };

        /// <summary>
        /// The body uses _closeBtn and _okBtn, which only InitializeComponents assigns, so they
        /// must already be found when it runs.
        /// </summary>
        public SuccessPaymentPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            HandleCloseButton(_closeBtn);
            _okBtn.Clicked += () => DoClose(Unit.Nothing);
        }

        /// <summary>
        /// Writes into CoinsAmountTxt under BoxContainer's CoinsBox and returns this, so calls can
        /// be chained.
        /// </summary>
        public SuccessPaymentPopup WithCoinsAmount(double coinsAmount)
        {
            _coinsAmountTxt.Text = coinsAmount.ToCommaSeparatedString();
            return this;
        }

        /// <summary>
        /// Base disposal runs first, and the content manager is unloaded only on the disposing
        /// path, not when called with false.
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
        /// Each method below sends one named string event to one scene object's state machine, and
        /// the method name gives the target object and the event.
        /// </summary>
        public void Content_ShowNew()
        {
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowNew"));
        }
        public void Content_ShowOld()
        {
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowOld"));
        }
        public void NewBoxesContainer_ShowTwoBoxes()
        {
            _newBoxesContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowTwoBoxes"));
        }
        public void NewBoxesContainer_ShowThreeBoxes()
        {
            _newBoxesContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowThreeBoxes"));
        }
        public void NewBoxesContainer_ShowFourBoxes()
        {
            _newBoxesContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowFourBoxes"));
        }
        /// <summary>
        /// The collect-all social status takes ShowRoyal as its top event, while
        /// StatusBonusBoxSocialStatus below takes ShowRoyalDiamond instead.
        /// </summary>
        public void StatusBonusBoxCollectAllSocialStatus_ShowDiamond()
        {
            _statusBonusBoxCollectAllSocialStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowDiamond"));
        }
        public void StatusBonusBoxCollectAllSocialStatus_ShowGold()
        {
            _statusBonusBoxCollectAllSocialStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowGold"));
        }
        public void StatusBonusBoxCollectAllSocialStatus_ShowPlatinum()
        {
            _statusBonusBoxCollectAllSocialStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowPlatinum"));
        }
        public void StatusBonusBoxCollectAllSocialStatus_ShowSilver()
        {
            _statusBonusBoxCollectAllSocialStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowSilver"));
        }
        public void StatusBonusBoxCollectAllSocialStatus_ShowBronze()
        {
            _statusBonusBoxCollectAllSocialStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowBronze"));
        }
        public void StatusBonusBoxCollectAllSocialStatus_ShowRoyal()
        {
            _statusBonusBoxCollectAllSocialStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowRoyal"));
        }
        /// <summary>
        /// BoxContainer holds StatusBonusBox and CoinsBox and is separate from NewBoxesContainer,
        /// which ApplyBenefits drives.
        /// </summary>
        public void BoxContainer_ShowTwoBoxes()
        {
            _boxContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowTwoBoxes"));
        }

        public void BoxContainer_ShowOneBox()
        {
            _boxContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowOneBox"));
        }

        public void StatusBonusBoxSocialStatus_ShowDiamond()
        {
            _statusBonusBoxSocialStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowDiamond"));
        }
        public void StatusBonusBoxSocialStatus_ShowGold()
        {
            _statusBonusBoxSocialStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowGold"));
        }
        public void StatusBonusBoxSocialStatus_ShowPlatinum()
        {
            _statusBonusBoxSocialStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowPlatinum"));
        }
        public void StatusBonusBoxSocialStatus_ShowSilver()
        {
            _statusBonusBoxSocialStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowSilver"));
        }
        public void StatusBonusBoxSocialStatus_ShowBronze()
        {
            _statusBonusBoxSocialStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowBronze"));
        }
        public void StatusBonusBoxSocialStatus_ShowRoyalDiamond()
        {
            _statusBonusBoxSocialStatus.StateMachine.SendEvent(new ParamEvent<string>("ShowRoyalDiamond"));
        }

        /// <summary>
        /// Lookups go from parent to child, so each parent must be assigned before its children are
        /// searched under it. base.InitializeComponents runs last, after every field is set.
        /// </summary>
        protected override void InitializeComponents()
        {
            _content = _sceneObject.FindById<SceneObject>("Content");
            _okBtn = _sceneObject.FindById<Button>("OkBtn");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _newBoxesContainer = _content.FindById<SceneObject>("NewBoxesContainer");
            _line1Txt = _content.FindById<TextRendererSceneObject>("Line1Txt");
            _boxContainer = _content.FindById<SceneObject>("BoxContainer");
            _rewardBox = _newBoxesContainer.FindById<SceneObject>("RewardBox");
            _collectAllBox = _newBoxesContainer.FindById<SceneObject>("CollectAllBox");
            _statusBonusBoxCollectAll = _newBoxesContainer.FindById<SceneObject>("StatusBonusBoxCollectAll");
            _powerBox = _newBoxesContainer.FindById<SceneObject>("PowerBox");
            _statusBonusBox = _boxContainer.FindById<SceneObject>("StatusBonusBox");
            _coinsBox = _boxContainer.FindById<SceneObject>("CoinsBox");
            _rewardAmountTxt = _rewardBox.FindById<TextRendererSceneObject>("RewardAmountTxt");
            _coinsAmountTxt = _coinsBox.FindById<TextRendererSceneObject>("CoinsAmountTxt");
            // StatusButton, SocialStatus and StatusAmountTxt repeat under several boxes, so
            // searching inside a specific box is what tells them apart.
            _rewardBoxStatusButton = _rewardBox.FindById<Button>("StatusButton");
            _statusBonusBoxCollectAllStatusButton = _statusBonusBoxCollectAll.FindById<Button>("StatusButton");
            _statusBonusBoxStatusButton = _statusBonusBox.FindById<Button>("StatusButton");
            _statusBonusBoxCollectAllSocialStatus = _statusBonusBoxCollectAll.FindById<SceneObject>("SocialStatus");
            _statusBonusBoxSocialStatus = _statusBonusBox.FindById<SceneObject>("SocialStatus");
            _statusBonusBoxCollectAllStatusAmountTxt = _statusBonusBoxCollectAll.FindById<TextRendererSceneObject>("StatusAmountTxt");
            _statusBonusBoxStatusAmountTxt = _statusBonusBox.FindById<TextRendererSceneObject>("StatusAmountTxt");
            base.InitializeComponents();
        }

        /// <summary>
        /// Fills the collect-all status box. In maintenance the amount reads "Get" and the button
        /// gets no handler; otherwise the box shows the formatted points and forwards clicks to
        /// StatusClicked. The status state is posted in both cases.
        /// </summary>
        public void ApplyTotalRewardsSocialView(LoyaltyStatus status, double statusPoints, bool isMaintenance)
        {
            _statusBonusBoxCollectAllStatusAmountTxt.Text = isMaintenance ? "Get" : statusPoints.ToCommaSeparatedString();
            _statusBonusBoxCollectAllSocialStatus.PostStateMachineEvent(status.ToState());
            if (!isMaintenance)
            {
                // Every non-maintenance call adds another handler, so calling this twice makes one
                // click raise StatusClicked twice.
                _statusBonusBoxCollectAllStatusButton.Clicked += () =>
                {
                    StatusClicked();
                };
            }
        }
    }
}
