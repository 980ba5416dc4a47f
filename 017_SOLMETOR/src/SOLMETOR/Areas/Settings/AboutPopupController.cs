/*
 * Shows the About popup and builds the customer-support link. OnInitialize reads the site link and
 * app version, creates the About view, wires four of its link commands to browser calls and makes
 * the version label tappable. OnStart wraps that same view in a popup and completes the controller
 * with Unit.Nothing once the popup call returns. Five taps on the version label start a background
 * log upload, and the log number taken from its response is stored in _logResult. CreateSupportUrl
 * later adds that number as a logid argument, so a support link opened after the upload carries
 * it.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Communicator.Core;
using Evtero;
using Evtero.Ext;
using Evtero.Events;
using Evtero.Models;
using Evtero.Scene;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.Env;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Arena.Dev;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Settings;
using UI;
using UI.Common;
using UI.Tutorial;
using Unit = Evtero.Unit;
using UriQueryBuilder = Facebook.Common.UriQueryBuilder;

namespace SOLMETOR.Areas.Settings
{
    class AboutPopupController : ControllerWithResultBase
    {
        private readonly UIFactory _uiFactory;
        private readonly IBrowser _browser;

        private readonly DynamicConfig.IDynamicConfig _dynamicConfig;

        private readonly IDeviceInfo _deviceInfo;
        private readonly GameSession _gameSession;

        private readonly AppSettings _appSettings;
        private readonly IOverlayFactory _overlayFactory;
        private readonly ControllerFactory _controllerContext;
        private readonly AppEventAggregator _eventAggregator;


        Popup<Unit> _popup;


        string _url;
        string _appVer;
        global::UI.Common.About _content;

        /// <summary>
        /// Counts taps on the version label and is never reset, so the upload starts only on
        /// exactly the fifth tap, and later taps do nothing.
        /// </summary>
        int _logTapsCount;
        /// <summary>
        /// Holds group 1 of the "Log #" match from the upload response. It stays null until an
        /// upload finishes, and CreateSupportUrl skips logid while it is null or empty.
        /// </summary>
        string _logResult;

        public AboutPopupController(UIFactory uiFactory, IBrowser browser, DynamicConfig.IDynamicConfig
            dynamicConfig, IDeviceInfo deviceInfo, GameSession gameSession, AppSettings appSettings,
            IOverlayFactory overlayFactory, ControllerFactory controllerContext)
        {
            _uiFactory = uiFactory;
            _browser = browser;
            _dynamicConfig = dynamicConfig;
            _deviceInfo = deviceInfo;
            _gameSession = gameSession;
            _appSettings = appSettings;
            _overlayFactory = overlayFactory;
            _controllerContext = controllerContext;
        }

        protected override void OnInitialize()
        {
            _dynamicConfig.Get<string>("links:telrania_site_display");
            _url = _dynamicConfig.Get<string>("links:telrania_site");

            _appVer = _deviceInfo.ApplicationVersion;

            // OnStart puts this same instance in the popup, so the handlers attached below belong
            // to the view the user sees.
            _content = _uiFactory.CreateAndInitialize<global::UI.Common.About>();
            _content.DataModel.Version = _appVer;
             _content.TelraniaCommand += OnTelraniaLinkClicked;
            _content.PrivacypolicyCommand += OnPrivacyPolicyClicked;
            _content.CustomersupportCommand += OnSupportClicked;
            _content.TermsofserviceCommand += OnTermsOfServiceClicked;

            _content.FindById<TextRendererSceneObject>("TitleTxt").Text = "Vegas Downtown Slots";

            var versionText = _content.FindById<BitmapTextSceneObject>("VersionText");
            if (null != versionText)
            {
                versionText.IsTouchable = true;
                // The touchable area runs from the label's local origin across its full size, so a
                // tap anywhere on the text counts.
                versionText.TouchableArea = new Rectangle(new Vector2D(0, 0), versionText.Size);
                versionText.TouchEvent += (o, e) =>
                {
                    // Other touch events also reach this handler, but only taps advance the
                    // counter.
                    if (!(e is TapEvent))
                        return;
                    _logTapsCount++;
                    if (_logTapsCount == 5)
                    {
                        // The upload runs in the background, so the touch handler returns at once.
                        // The label turns green only after the upload and parsing have finished.
                        TaskUtils.RunLongAsync(async () =>
                        {
                            var logController = await _controllerContext.CreateEx<SendLogsController>().BuildAsync();
                            var logResult = await logController.SendLogsAsync();
                            // For example, a response containing "Log #4821" gives group 1 =
                            // "4821", and that becomes _logResult.
                            var rg = new Regex("Log #(\\d+)");
                            _logResult = rg.Match(logResult).Groups.Count > 1
                                ? rg.Match(logResult).Groups[1].Value
                                : "error";
                            versionText.TransformModel.Color = Color.Green;
                        });
                    }
                };
            }
        }

        private void OnTelraniaLinkClicked()
        {
            _browser.BrowseUri(_dynamicConfig.Get<string>("links:telrania_site"));
        }

        /// <summary>
        /// The popup is awaited, so Complete runs only after CreateAndShowPopup returns, and the
        /// caller then receives Unit.Nothing as the result.
        /// </summary>
        protected async override void OnStart()
        {
            await this.CreateAndShowPopup(_overlayFactory, () => new PopupContract<Unit>(_content));
            this.Complete(Unit.Nothing);
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
        }

        void OnUrlClicked()
        {
            _browser.BrowseUri(_url);
        }

        void OnTermsOfServiceClicked()
        {
            _browser.BrowseUri(_dynamicConfig.Get<string>("links:terms_of_service"));
        }

        void OnSupportClicked()
        {
            _browser.BrowseUri(CreateSupportUrl(_dynamicConfig.Get<string>("stage_data:customer_support")));
        }

        void OnRewardsTermsClicked()
        {
            if (_gameSession.IsTrsEnabled)
            {
                _browser.BrowseUri(_dynamicConfig.Get<string>("links:trs_terms"));
            }
            else
            {
                _browser.BrowseUri(_dynamicConfig.Get<string>("links:rewards_terms"));
            }
        }

        void OnPrivacyPolicyClicked()
        {
            _browser.BrowseUri(_dynamicConfig.Get<string>("links:privacy_policy"));
        }

        /// <summary>
        /// Appends query arguments to baseUrl in the order below. isSn is true only for
        /// LoginMode.FB. It decides whether profile fields are sent, whether app_mode is "sn" or
        /// "sa", and which client type id is used.
        /// </summary>
        string CreateSupportUrl(string baseUrl)
        {
            var isSn = _gameSession.LoginMode == LoginMode.FB;
            var sn = _gameSession.SocialNetworkProfile;

            var bob = new UriQueryBuilder(baseUrl);

            bob.AppendArgument("platform_id", (int) _deviceInfo.ServerPlatformType);

            // Name, id and email are added only when isSn is true and a profile exists. The name
            // joins first and last name with one space.
            if (isSn && sn != null)
            {
                bob.AppendArgument("user_name", sn.FirstName + " " + sn.LastName);
                bob.AppendArgument("sn_id", sn.Id);
                bob.AppendArgument("email", sn.Email);
            }
            // On iOS these three keys are appended with null values.
            if (_deviceInfo.PlatformType == PlatformType.ios)
            {
                bob.AppendArgument("mac_address", null);
                bob.AppendArgument("id_for_vendor", null);
                bob.AppendArgument("o_uid", null);
            }

            bob.AppendArgument("guid", _appSettings.Guid.Value);
            bob.AppendArgument("app_mode", isSn ? "sn" : "sa");
            bob.AppendArgument("lang", "en");
            bob.AppendArgument("user_id", _gameSession.Session.UserId);
            bob.AppendArgument("session_id", _gameSession.Session.SessionId);
            bob.AppendArgument("os_version", _deviceInfo.OsVersion);
            bob.AppendArgument("platform_name", _deviceInfo.ServerPlatformName);
            bob.AppendArgument("device_model", _deviceInfo.DeviceName);
            bob.AppendArgument("app_version", _deviceInfo.ApplicationVersion);
            // The enum value is sent as its integer.
            bob.AppendArgument("client_type_id",
                (int) (isSn ? _deviceInfo.SocialNetworkClientType : _deviceInfo.StandaloneClientType));
            // The country comes from the current culture through the GetTwoLetterCountryName
            // extension, so it follows the device's regional settings.
            bob.AppendArgument("country", CultureInfo.CurrentCulture.GetTwoLetterCountryName());

            // Uses local time rather than UTC, formatted to the minute with an underscore between
            // the date and the time.
            bob.AppendArgument("send_time", DateTime.Now.ToString("yyyy-MM-dd_HH:mm"));
            bob.AppendArgument("device_type", _deviceInfo.HardwareDeviceType.ToString().ToLowerInvariant());
            bob.AppendArgument("udid", _deviceInfo.DeviceUniqueIdentifier);
            // The argument is present only after a five-tap log upload has stored a result.
            if (!String.IsNullOrEmpty(_logResult))
            {
                bob.AppendArgument("logid", _logResult);
            }
            return bob.ToString();
        }
    }
}
