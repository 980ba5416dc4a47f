/*
 * Shows a rate-us prompt whose body line depends on the device's server platform. The constructor
 * reads the platform from the device info and wires both buttons. OnInitialize then fills in the
 * button label and the platform-specific line. Either button closes the popup with Unit.Nothing,
 * so the caller learns only that it closed, not which button was used.
 */
using Evtero;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Server.Model;

namespace BRITEVEX.Shared.RateUs
{
    [SceneResource("Popups/SlotPopups/sceneRateUsPopup@.object")]
    public class RateUsPopup : Popup<Unit>
    {
        private readonly ServerPlatformType _serverPlatformType;
        private TextRendererSceneObject _titleTxt;
        private TextRendererSceneObject _line1Txt;
        private Button _rateUsBtn;
        private Button _closeBtn;
        private TextRendererSceneObject _btnName;

        public RateUsPopup(SceneObject rootSceneObject, IDeviceInfo deviceInfo, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            _serverPlatformType = deviceInfo.ServerPlatformType;
            // _closeBtn and _rateUsBtn are assigned only in InitializeComponents, so these two
            // lines depend on that method having run before this constructor body.
            HandleCloseButton(_closeBtn);
            _rateUsBtn.Clicked += () => DoClose(Unit.Nothing);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _btnName.Text = "RATE US";
            // Platform types without a case here leave Line1Txt with whatever text the scene asset
            // already holds.
            switch (_serverPlatformType)
            {
                case ServerPlatformType.IPad:
                case ServerPlatformType.IPhone:
                case ServerPlatformType.IPhone3:
                case ServerPlatformType.AndroidAmazon:
                    this._line1Txt.Text = "Please rate us in the App Store";
                    break;
                case ServerPlatformType.AndroidGoogle:
                    this._line1Txt.Text = "Please rate us in the Google Play";
                    break;
                case ServerPlatformType.WindowsPhone:
                    this._line1Txt.Text = "Please rate us in the Windows Phone Store";
                    break;
            }
        }

        protected override void InitializeComponents()
        {
            _titleTxt = _sceneObject.FindById<TextRendererSceneObject>("TitleTxt");
            _line1Txt = _sceneObject.FindById<TextRendererSceneObject>("Line1Txt");
            _rateUsBtn = _sceneObject.FindById<Button>("RateUsBtn");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // BtnName is searched for under the rate button, not under the popup root.
            _btnName = _rateUsBtn.FindById<TextRendererSceneObject>("BtnName");
            base.InitializeComponents();
        }
    }
}
