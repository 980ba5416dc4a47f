/*
 * Shows a popup that reports coins added to the balance and splits the total into base coins and a
 * bonus from a loyalty multiplier. InitializeComponents looks up the labels, buttons and status
 * element in the scene. The constructor then labels the OK button and wires both buttons to close
 * the popup. Callers chain WithAmountAndStatusMultiplier after construction to fill in the numbers
 * and switch the status element to a loyalty tier.
 */
using System;
using SF.Common.UI;
using BRITEVEX.Shared.Loyalty;
using Evtero;
using Evtero.Content;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Events;

namespace BRITEVEX.Shared.TotalRewardsSocial.UI
{
    [SceneResource("Popups/LobbyPopups/sceneAwesomeTrs@.object")]
    public class CoinsCollectedTRSPopup : SF.Common.UI.Popup<Unit>
    {
        private TextRendererSceneObject _coinsLabelTxt;
        private TextRendererSceneObject _totalLabelTxt;
        private TextRendererSceneObject _totalValueTxt;
        private TextRendererSceneObject _coinsValueTxt;
        /// <summary>
        /// _status is driven by a state machine, and the tier events sent to it are the strings
        /// ToState produces, such as ShowGold.
        /// </summary>
        private SceneObject _status;
        private Button _okBtn;
        private TextRendererSceneObject _line1Txt;
        private TextRendererSceneObject _titleTxt;
        private Button _closeBtn;
        private TextRendererSceneObject _statusLabelTxt;
        private TextRendererSceneObject _bonusValueTxt;
        private MultilineTextRendererSceneObject _statusTxt;
        private TextRendererSceneObject _btnName;

        /// <summary>
        /// The body reads _btnName, _okBtn and _closeBtn, which only InitializeComponents assigns,
        /// so those fields must already be set when it runs.
        /// </summary>
        public CoinsCollectedTRSPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
            _btnName.Text = "OK";
            // The popup's result type is Unit, so closing from OK carries no value beyond the
            // close itself.
            _okBtn.Clicked += () => DoClose(Unit.Nothing);
            HandleCloseButton(_closeBtn);
        }

        /// <summary>
        /// Returns the same popup so the call can be chained after construction.
        /// </summary>
        public CoinsCollectedTRSPopup WithAmountAndStatusMultiplier(double total, LoyaltyStatus status, double multiplier)
        {
            _line1Txt.Text = $"{total.ToCommaSeparatedString()} coins added to your balance.";
            _status.PostStateMachineEvent(status.ToState());

            // The bonus is what the multiplier added on top of the base, where base = total /
            // multiplier and bonus = total - base. For example, total 3000 with multiplier 1.5
            // gives base 2000 and bonus 1000, and multiplier 1 gives bonus 0.
            var multValue = 0.0;
            // A multiplier within 1e-5 of zero would divide by almost nothing, so the bonus stays
            // 0 and the whole total is shown as base coins.
            if (Math.Abs(multiplier) > 1e-5f) multValue = total - total / multiplier;

            _coinsValueTxt.Text = (total - multValue).ToCommaSeparatedString();
            _bonusValueTxt.Text = (multValue).ToCommaSeparatedString();
            _totalValueTxt.Text = (total).ToCommaSeparatedString();

            return this;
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
            // Root-level elements are resolved first because the later lookups search inside
            // _status and _okBtn.
            _coinsLabelTxt = _sceneObject.FindById<TextRendererSceneObject>("CoinsLabelTxt");
            _totalLabelTxt = _sceneObject.FindById<TextRendererSceneObject>("TotalLabelTxt");
            _totalValueTxt = _sceneObject.FindById<TextRendererSceneObject>("TotalValueTxt");
            _coinsValueTxt = _sceneObject.FindById<TextRendererSceneObject>("CoinsValueTxt");
            _status = _sceneObject.FindById<SceneObject>("Status");
            _okBtn = _sceneObject.FindById<Button>("OkBtn");
            _line1Txt = _sceneObject.FindById<TextRendererSceneObject>("Line1Txt");
            _titleTxt = _sceneObject.FindById<TextRendererSceneObject>("TitleTxt");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");

            _statusLabelTxt = _status.FindById<TextRendererSceneObject>("StatusLabelTxt");
            _bonusValueTxt = _status.FindById<TextRendererSceneObject>("BonusValueTxt");
            _statusTxt = _status.FindById<MultilineTextRendererSceneObject>("StatusTxt");
            _btnName = _okBtn.FindById<TextRendererSceneObject>("BtnName");
            base.InitializeComponents();
        }
    }
}
