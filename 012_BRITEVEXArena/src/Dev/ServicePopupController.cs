/*
 * Runs the developer service popup. OnInitialize creates the popup and subscribes handlers that
 * change the game time scale, the debug payment verifier flags, the running-log display and a
 * simulated slow network, and that send logs, reset the app or throw a test exception. OnStart
 * shows the popup and completes the controller once showing ends, and OnDispose detaches the same
 * handlers and disposes the popup. OnInitialize must run before the other two, since it is the
 * only place _servicePopup is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Core;
using Core.Http;
using Core.Http.Dev;
using Facebook.Common;
using Evtero;
using Evtero.Ext;
using SF.Common.Controllers.Infra;
using SF.Common.DebugInfo;
using SF.Common.Logging;
using SF.Common.UI;
using SF.Common.UI.ModelView;
using BRITEVEX.Arena.Dev.UI;
using BRITEVEX.Arena.Load;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.UI;
using XLog;
using Unit = Evtero.Unit;

namespace BRITEVEX.Arena.Dev
{
    public class ServicePopupController : SendLogsController
    {
        private readonly UIFactory _uiFactory;
        private readonly Evtero.Game _game;
        private readonly IDebugDisplay _debugDisplay;
        private readonly IDeviceInfo _deviceInfo;
        private readonly IOverlayFactory _overlayFactory;
        private readonly LogSender.Factory _createLogSender;
        private readonly IGenericPopupControllerUIFactory _controllerUIFactory;
        private readonly DelayingDelegatingHandlerFactory _delayingHandlerFactory;
        private readonly IFacebook _facebook;
        private readonly IComponentContext _componentContext;
        private ServicePopup _servicePopup;

        public ServicePopupController(
            UIFactory uiFactory,
            Evtero.Game game,
            IDebugDisplay debugDisplay,
            IDeviceInfo deviceInfo,
            IOverlayFactory overlayFactory,
            IEnumerable<IDelegatingHandlerFactory> delegatingHandlerFactories,
            LogSender.Factory createLogSender,
            IGenericPopupControllerUIFactory controllerUIFactory,
            ControllerFactory conrollerFactory,
            IFacebook facebook,
            IComponentContext componentContext) 
                : base(deviceInfo, createLogSender)
        {
            _uiFactory = uiFactory;
            _game = game;
            _debugDisplay = debugDisplay;
            _deviceInfo = deviceInfo;
            _overlayFactory = overlayFactory;
            _createLogSender = createLogSender;
            _controllerUIFactory = controllerUIFactory;
            // Only the first DelayingDelegatingHandlerFactory among the injected handler factories
            // is kept; if none is registered this stays null, the slow-response option starts off
            // and toggling it has no effect.
            _delayingHandlerFactory = delegatingHandlerFactories.OfType<DelayingDelegatingHandlerFactory>().FirstOrDefault();
            _facebook = facebook;
            _componentContext = componentContext;
        }

        private void ServicePopupOnTimeMultiplicatorChanged(int i)
        {
            // The value picked in the popup is assigned to the game's time scale as is.
            _game.TimeScale = i;
        }

        private void ServicePopupToggleVerifyShouldFailBeforeUpdate(bool verifyShouldFail)
        {
            // Writes a static setting, so the choice outlives this popup and applies wherever
            // DebugPaymentVerifierSettings is read.
            DebugPaymentVerifierSettings.VerifyTransactionFailBeforeUpdate = verifyShouldFail;
        }

        private void ServicePopupToggleVerifyShouldFailAfterUpdate(bool verifyShouldFail)
        {
            DebugPaymentVerifierSettings.VerifyTransactionFailAfterUpdate = verifyShouldFail;
        }
        
        private async void SendLogs()
        {
            string serverResponse = String.Empty; 
            
            using (_overlayFactory.Show(ViewContext)) // Let us block the UI while sending so we don't have other logs sended in between
            {
                // The overlay is disposed only after SendLogsAsync, inherited from
                // SendLogsController, has finished, so it covers the whole upload.
                serverResponse = await SendLogsAsync();
            }

            // The response text is passed through SplitBy(120) and only the first three pieces
            // become popup lines, so a long reply is shown only in part.
            await this.CreateAndShowPopup(_overlayFactory, () =>
                _controllerUIFactory.CreateGenericPopup(
                    "Take a look man", 
                    "Okay", 
                    serverResponse.SplitBy(120).Take(3).ToArray()));
        }

        private async void ResetApp()
        {
            // Each clear step has its own empty catch, so a failure to resolve or clear one store
            // does not stop the later steps.
            try
            {
                _componentContext.Resolve<ApplicationSettingsProvider>().Clear();
            }
            catch
            {
            }

            try
            {
                _componentContext.Resolve<UserSettingsProvider>().Clear();
            }
            catch
            {
            }

            try
            {
                _componentContext.Resolve<UserPerVersionSettingsProvider>().Clear();
            }
            catch
            {
            }

            try
            {
                _componentContext.Resolve<InitConfigurator>().RemoveRemoteResources();
            }
            catch
            {
            }

            // Logout sits outside any try, so an exception from it ends the method before the
            // process is terminated.
            await _facebook.Logout();

            // FailFast ends the process at once, without running pending finally blocks or
            // finalizers, so nothing after this line runs.
            Environment.FailFast("Resetting application");
        }

        private void PopupOnToggleLogs(bool logsOn)
        {
            _debugDisplay.ShowRunningLog = logsOn;
        }

        protected override void OnInitialize()
        {
            // The popup is told whether delaying is currently on so its toggle starts in the
            // matching state.
            var delayingActive = _delayingHandlerFactory != null && _delayingHandlerFactory.Delay;
            _servicePopup = _uiFactory.CreateAndInitialize<ServicePopup>();
            _servicePopup.Content.SetOptions(_debugDisplay.ShowRunningLog, delayingActive);
            _servicePopup.Content.ToggleLogs += PopupOnToggleLogs;
            _servicePopup.Content.SendLogs += SendLogs;
            _servicePopup.TimeMultiplicatorChanged += ServicePopupOnTimeMultiplicatorChanged;
            _servicePopup.Content.ToggleVerifyShouldFailBeforeUpdate += ServicePopupToggleVerifyShouldFailBeforeUpdate;
            _servicePopup.Content.ToggleVerifyShouldFailAfterUpdate += ServicePopupToggleVerifyShouldFailAfterUpdate;
            _servicePopup.Content.ToggleSlowResponse += ToggleSlowResponse;
            // The current time scale is converted to int to preselect the popup's multiplier.
            _servicePopup.CurrentTimeMultiplicator = (int) _game.TimeScale;
            _servicePopup.ResetClicked += ResetApp;
            _servicePopup.Content.Boom += Boom;
            _servicePopup.Content.LottoClicked += ContentOnLottoClicked;
            _servicePopup.Content.MegaBonusClicked += ContentOnMegaBonusClicked;
        }
        
        private async void ContentOnMegaBonusClicked()
        {
        }

        private async void ContentOnLottoClicked()
        {
        }

        private void ToggleSlowResponse(bool slow)
        {
            if (_delayingHandlerFactory != null)
            {
                // Only sets Delay on the factory; with no delaying factory registered the request
                // is dropped silently.
                _delayingHandlerFactory.Delay = slow;
            }
        }

        private void Boom()
        {
            // Throws on purpose from the event handler, so the exception reaches whatever raised
            // the Boom event.
            throw new AppException("Booooom!");
        }

        protected override async void OnStart()
        {
            // Waits on the popup shown with StopToken, then completes the controller with
            // Unit.Nothing as its result.
            await ViewContext.Show(_servicePopup, StopToken);
            Complete(Unit.Nothing);
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
            // Detaches every handler attached in OnInitialize before disposing the popup; a
            // handler added there must also be removed here.
            _servicePopup.Content.ToggleLogs -= PopupOnToggleLogs;
            _servicePopup.Content.SendLogs -= SendLogs;
            _servicePopup.TimeMultiplicatorChanged -= ServicePopupOnTimeMultiplicatorChanged;
            _servicePopup.Content.ToggleVerifyShouldFailBeforeUpdate -= ServicePopupToggleVerifyShouldFailBeforeUpdate;
            _servicePopup.Content.ToggleVerifyShouldFailAfterUpdate -= ServicePopupToggleVerifyShouldFailAfterUpdate;
            _servicePopup.Content.ToggleSlowResponse -= ToggleSlowResponse;
            _servicePopup.ResetClicked -= ResetApp;
            _servicePopup.Content.Boom -= Boom;
            _servicePopup.Content.LottoClicked -= ContentOnLottoClicked;
            _servicePopup.Content.MegaBonusClicked -= ContentOnMegaBonusClicked;
            _servicePopup.Dispose();
        }
    }
}
