/*
 * Shows a confirmation popup after coins are credited. The constructor sets the title and button
 * label and makes both buttons close the popup. WithAmountAndStatusMultiplier then fills the
 * message text and returns the same popup for chaining. The constructor body reads fields that
 * InitializeComponents assigns, so those lookups must already have run.
 */
namespace BRITEVEX.Shared.Gifts.View
{
    using System;

    using Evtero;
    using Evtero.Content;
    using Evtero.Ext;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;

    using SF.Common.UI;

    [SceneResource("Popups/LobbyPopups/sceneCollectCouponPopup@.object")]
    public class CoinsCollectedPopup : Popup<Unit>
    {
        private Button _okBtn;
        private MultilineTextRendererSceneObject _line1Txt;
        private TextRendererSceneObject _titleTxt;
        private Button _closeBtn;
        private TextRendererSceneObject _btnName;

        public CoinsCollectedPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            _titleTxt.Text = "AWESOME!";
            _btnName.Text = "OK";
            _okBtn.Clicked += () => DoClose(Unit.Nothing);
            HandleCloseButton(_closeBtn);
        }

        public CoinsCollectedPopup WithAmountAndStatusMultiplier(double coins, string status, double multiplier)
        {
            _line1Txt.Text = string.Format("{0} coins added to your balance.", coins.ToCommaSeparatedString());
            // The bonus line is added only when a status is given and the multiplier is neither
            // close to zero nor close to one. For example, multiplier 2 with status Gold appends
            // x2 coins for Gold status, while a multiplier of 1 or 0 appends nothing.
            if (!string.IsNullOrEmpty(status) &&
                multiplier > 0.00001f &&
                Math.Abs(multiplier - 1) > 0.00001f)
            {
                // F0 rounds to a whole number, so a multiplier of 1.5 prints as x2.
                _line1Txt.Text += "\r\n" + string.Format("x{0:F0} coins for {1} status.", multiplier, status);
            }

            return this;
        }

        protected override void InitializeComponents()
        {
            _okBtn = _sceneObject.FindById<Button>("OkBtn");
            _line1Txt = _sceneObject.FindById<MultilineTextRendererSceneObject>("Line1Txt");
            _titleTxt = _sceneObject.FindById<TextRendererSceneObject>("TitleTxt");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _btnName = _okBtn.FindById<TextRendererSceneObject>("BtnName");

            base.InitializeComponents();
        }
    }
}
