/*
 * Facebook-connect reminder popup that reports which of its buttons closed it. The constructor
 * wires the close button through HandleCloseButton, WhyConnect to OpenDetails and Connect to
 * Connect. RegistrationInfoPopupController turns these into either a details popup or a direct
 * login. WithBonus picks the two body lines and returns the popup, so it can be chained after
 * creation.
 */
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Shared.RegistrationReminders.Views
{
    [SceneResource("Popups/LobbyPopups/sceneBiggerMegaBonus@.object")]
    public class StandalonePopup : Popup<RegistrationInfoPopupResult>
    {
        private TextRendererSceneObject _line1Txt;
        private TextRendererSceneObject _line2Txt;
        private Button _closeBtn;
        private Button _whyConnectBtn;
        private Button _connectBtn;
        private TextRendererSceneObject _titleTxt;
        private TextRendererSceneObject _whyTxt;
        private TextRendererSceneObject _btnName;

        public StandalonePopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            // This relies on InitializeComponents having assigned the three buttons before this
            // constructor body runs.
            HandleCloseButton(_closeBtn);
            _whyConnectBtn.Clicked += () => DoClose(RegistrationInfoPopupResult.OpenDetails);
            _connectBtn.Clicked += () => DoClose(RegistrationInfoPopupResult.Connect);
        }

        public StandalonePopup WithBonus(bool isLucyBonus)
        {
            // true selects the friend-bonus wording and false the friend-plus-like wording; each
            // branch sets both lines.
            if (isLucyBonus)
            {
                _line1Txt.Text = "Connect to facebook to receive";
                _line2Txt.Text = "Extra friend bonus!";
            }
            else
            {
                _line1Txt.Text = "Connect to facebook to receive your extra";
                _line2Txt.Text = "Friend + Like bonuses!";
            }

            return this;
        }

        protected override void InitializeComponents()
        {
            _line1Txt = _sceneObject.FindById<TextRendererSceneObject>("Line1Txt");
            _line2Txt = _sceneObject.FindById<TextRendererSceneObject>("Line2Txt");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _whyConnectBtn = _sceneObject.FindById<Button>("WhyConnectBtn");
            _connectBtn = _sceneObject.FindById<Button>("ConnectBtn");
            _titleTxt = _sceneObject.FindById<TextRendererSceneObject>("TitleTxt");
            // WhyTxt and BtnName are looked up inside their buttons rather than from the popup
            // root.
            _whyTxt = _whyConnectBtn.FindById<TextRendererSceneObject>("WhyTxt");
            _btnName = _connectBtn.FindById<TextRendererSceneObject>("BtnName");
            base.InitializeComponents();
        }
    }
}
