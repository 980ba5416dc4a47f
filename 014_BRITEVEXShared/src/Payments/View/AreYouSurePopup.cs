/*
 * Shows a confirmation popup with a coin amount and a dollar price. Its close button and the back
 * button close it, while its main button is forwarded to BuyRespinMegaBonusClick subscribers and
 * does not close it. InitializeComponents finds the text and button objects by id. The constructor
 * then wires the buttons and sets the button caption, and With fills the amount and price text
 * before display.
 */
using System;
using System.Globalization;
using Evtero;
using Evtero.Content;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Shared.Payments.View
{
    [SceneResource("Popups/LobbyPopups/sceneAreUreSurePopup@.object", ScreenConstructor.Object)]
    public class AreYouSurePopup : Popup<Unit>
    {
        private TextRendererSceneObject _titleTxt;
        private TextRendererSceneObject _line1Txt;
        private TextRendererSceneObject _coinsTxt;
        private TextRendererSceneObject _line2Txt;

        private Button _btn;
        private Button _closeBtn;

        private TextRendererSceneObject _btnName;
        /// <summary>
        /// Starts with an empty delegate, so the button handler can invoke it with no subscribers
        /// and no null check.
        /// </summary>
        public event Action BuyRespinMegaBonusClick = delegate { };

        public AreYouSurePopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            _closeBtn.Clicked += () => DoClose(Unit.Nothing);
            _btn.Clicked += () => BuyRespinMegaBonusClick();
            _btnName.Text = "SPIN NOW";
        }
        protected override void OnBackButton()
        {
            DoClose(Unit.Nothing);
        }
        public AreYouSurePopup With(double amount, double cost)
        {
            _coinsTxt.Text = amount.ToCommaSeparatedString() + " COINS";
            // Invariant culture fixes the decimal point, so a cost of 4.5 renders as "For only
            // $4.50".
            _line2Txt.Text = string.Format(CultureInfo.InvariantCulture, "For only ${0:F2}", cost);
            return this;
        }
        protected override void InitializeComponents()
        {
            _titleTxt = _sceneObject.FindById<TextRendererSceneObject>("TitleTxt");
            _line1Txt = _sceneObject.FindById<TextRendererSceneObject>("Line1Txt");
            _coinsTxt = _sceneObject.FindById<TextRendererSceneObject>("CoinsTxt");
            _line2Txt = _sceneObject.FindById<TextRendererSceneObject>("Line2Txt");

            _btn = _sceneObject.FindById<Button>("Btn");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _btnName = _btn.FindById<TextRendererSceneObject>("BtnName");
            base.InitializeComponents();
        }
    }
}
