/*
 * Shows a maintenance popup and, alongside it, polls a maintenance URL from dynamic config until
 * the server reports that maintenance is over, then completes the controller with Unit.Nothing.
 * OnInitialize must run before OnStart, since OnStart shows the popup it creates; OnDispose
 * disposes that same popup. The popup and the polling loop both watch StopToken, so stopping the
 * controller ends the wait on the popup and the loop at its next cancellation check.
 */
using System;
using System.Threading.Tasks;
using Core;
using Core.Http;
using SF.Common.Controllers.Infra;
using SF.Common.Logging;
using SF.Common.UI;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.UI;
using Evtero;
using Evtero.Scene.V2.Widgets;
using XLog;

namespace BRITEVEX.Shared.Login
{
    public class MaintenanceModeController : ControllerWithResultBase
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("MaintenanceModeController");

        private readonly IUnderMaintanancePopupControllerUIFactory _uiFactory;
        private readonly DynamicConfig.IDynamicConfig _dynamicConfig;
        private readonly HttpService _httpService;
        private readonly IDeviceInfo _deviceInfo;
        private readonly AppSettings _appSettings;
        /// <summary>
        /// Created in OnInitialize and disposed in OnDispose; null until initialization.
        /// </summary>
        private Popup<Unit> _popup;

        public MaintenanceModeController(IUnderMaintanancePopupControllerUIFactory uiFactory,
                                         DynamicConfig.IDynamicConfig dynamicConfig,
                                         HttpService httpService,
                                         IDeviceInfo deviceInfo,
                                         AppSettings appSettings)
        {
            _uiFactory = uiFactory;
            _dynamicConfig = dynamicConfig;
            _httpService = httpService;
            _deviceInfo = deviceInfo;
            _appSettings = appSettings;
        }

        protected override void OnInitialize()
        {
            _popup = _uiFactory.CreateMaintanancePopup("We're working on making Vegas Downtown Slots better for you.");
        }

        protected override async void OnStart()
        {
            // Polling is started without being awaited, so the popup shows at once while requests
            // run in the background.
            StartPolling();
            await ViewContext.Show<Unit>(_popup, StopToken);
        }

        /// <summary>
        /// Each pass waits 7.5 seconds before requesting; the URL is read once before the loop, so
        /// config changes during polling are not picked up.
        /// </summary>
        private async void StartPolling()
        {
            string maintenanceUrl = _dynamicConfig.Get<string>("stage_data:maintenance_url");
            Random rnd = new Random();
            while (true)
            {
                try
                {
                    Log.Info(LogCategory.Connection, "Polling in maintenance mode to exit from it");
                    await Task.Delay(7500);

                    // The query carries the client type as its integer value, the app version, the
                    // fixed language en, the stored Guid and a new random number for each request,
                    // so successive poll URLs differ.
                    HttpRequest request = new HttpRequest(HttpMethod.Get, String.Format(
                        "{0}?clientTypeId={1}&clientVersion={2}&language={3}&guid={4}&rnd={5}",
                        maintenanceUrl,
                        (int) (_deviceInfo.SocialNetworkClientType),
                        _deviceInfo.ApplicationVersion,
                        "en",
                        _appSettings.Guid.Value,
                        rnd.Next()));

                    var response = await _httpService.GetStringResponse(request, StopToken);

                    // Only a body equal to false, ignoring case (for example FALSE), ends
                    // maintenance; any other body, such as true, keeps the loop polling.
                    if (String.Equals(response.GetResult(), "false", StringComparison.OrdinalIgnoreCase))
                    {
                        OnMaintenanceEnded();
                        return;
                    }

                    // Cancellation is checked after a response; a cancelled request that throws is
                    // caught and the loop exits.
                    if (StopToken.IsCancellationRequested)
                    {
                        return;
                    }
                }
                catch
                {
                    // Every exception is swallowed; the loop retries after the next delay unless
                    // the controller was stopped.
                    if (StopToken.IsCancellationRequested)
                    {
                        return;
                    }
                }
            }
        }

        void OnMaintenanceEnded()
        {
            Complete(Unit.Nothing);
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
            _popup.Dispose();
        }
    }
}
