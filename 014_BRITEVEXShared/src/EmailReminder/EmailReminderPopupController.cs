/*
 * Shows the email-reminder popup once and reports impression, action and cancel analytics. On the
 * next path it asks the social network for email permission, with the retry-on-no-internet popup.
 * OnInitialize creates the popup and logs the impression. OnStart awaits the popup result,
 * branches on it, and then marks the session flag and completes with Unit.Nothing whatever the
 * outcome. OnDispose releases the popup.
 */
using BRITEVEX.Shared.Common;
using System;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared.Analytics;
using SF.Common.UI;
using Core;
using Evtero;
using Core.Utils;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.Analytics.EventStreaming;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;

namespace BRITEVEX.Shared.EmailReminder
{
    public class EmailReminderPopupController : ControllerWithResultBase
    {
        private readonly ExecutionStrategies _executionStrategies;
        private readonly UIFactory _uiFactory;
        private readonly EmailReminderSettings _settings;
        private readonly ISocialNetwork _socialNetwork;
        private readonly RenvatraAnalytics _analytics;

        private EmailReminderPopup _popup;
        /// <summary>
        /// Set to Email in OnInitialize and shared by all three event-stream events.
        /// </summary>
        private FbDialogTypes _evetStreamDialogType;

        public EmailReminderPopupController(
            ExecutionStrategies executionStrategies,
            UIFactory uiFactory,
            EmailReminderSettings settings,
            ISocialNetwork socialNetwork,
            RenvatraAnalytics analytics)
        {
            _executionStrategies = executionStrategies;
            _uiFactory = uiFactory;
            _settings = settings;
            _socialNetwork = socialNetwork;
            _analytics = analytics;
        } 

        protected override void OnInitialize()
        {
            _popup = _uiFactory.CreateAndInitialize<EmailReminderPopup>();
            _evetStreamDialogType = FbDialogTypes.Email;
            LogEmailPopupOpen();
        }

        private void LogEmailPopupOpen()
        {
            _analytics.TrackUI("/Email/FB-20-Popup/");
            // LogEvent receives a factory lambda, so the event object is built inside LogEvent.
            _analytics.LogEvent(() => new PreLoginFbDialogImpressionSuccess(_evetStreamDialogType));
        }

        /// <summary>
        /// Async void, so the only signal that this flow has finished is Complete at the end.
        /// </summary>
        protected override async void OnStart()
        {
            var res = await ViewContext.Show(_popup, StopToken);

            if (res.IsCompleted)
            {
                _analytics.TrackUI("/Email/FB-20-Popup/next-button/");
                _analytics.LogEvent(() => new PreLoginFbDialogActionCompleted(_evetStreamDialogType));

                // The permission call is wrapped so RetryIfNoInternetWithPopup can rerun it. Its
                // result is not inspected, and the flow goes on the same way whether permission
                // was granted or not.
                await Exec.AsyncBlock(() =>
                {
                    return _socialNetwork.AcquirePermission("email reminder", SocialNetworkPermission.Email);
                }).With(func =>
                {
                    return _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, false, StopToken);
                }).Build();
            }
            else if (res.IsCancelled)
            {
                _analytics.TrackUI("/Email/FB-20-Popup/X-button/");
                _analytics.LogEvent(() => new PreLoginFbDialogActionCancel(_evetStreamDialogType));
            }

            // Set on every path, including a result that is neither completed nor cancelled.
            _settings.HasSeenEmailReminderInSession = true;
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
