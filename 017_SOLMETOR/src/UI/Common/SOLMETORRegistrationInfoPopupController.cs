/*
 * Shows the registration reminder for a sharing and reports through Complete whether the user
 * chose to connect. OnStart first asks the reminder service whether this reminder would duplicate
 * one for the same sharing, and if so completes false without showing anything. Otherwise it shows
 * the caller-supplied Popup. A Connect choice dispatches Login directly. A Whyconnect choice first
 * opens the details popup built by GetRegistrationInfoDetailsPopup and logs in only if that popup
 * completes. Popup and Sharing are base members that the caller assigns before start.
 */
using System;
using static SOLMETOR.Areas.Social.SocialEvents;
using Core;
using Evtero;
using Evtero.Scene.V2;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.RegistrationReminders;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Gifts.Model;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.API.Model.Gifts;
using SF.Common.UI;

namespace UI.Common
{
    public class SOLMETORRegistrationInfoPopupController : RegistrationInfoPopupController<Popup<RegistrationInfoPopupResult>>
    {
        private readonly UIFactory _uiFactory;
        private readonly IOverlayFactory _loadingOverlayFactory;
        private readonly RenvatraAnalytics _analytics;
        private readonly GameSession _gameSession;
        private readonly RegistrationReminderService _registrationReminderService;

        public SOLMETORRegistrationInfoPopupController(UIFactory uiFactory, IOverlayFactory loadingOverlayFactory, RenvatraAnalytics analytics, GameSession gameSession, ControllerFactory controllerFactory, RegistrationReminderService registrationReminderService)
            : base(uiFactory, loadingOverlayFactory, analytics, gameSession, controllerFactory, registrationReminderService)
        {
            _uiFactory = uiFactory;
            _loadingOverlayFactory = loadingOverlayFactory;
            _analytics = analytics;
            _gameSession = gameSession;
            _registrationReminderService = registrationReminderService;
        }

        /// <summary>
        /// Intentionally empty, because all setup depends on Popup and Sharing, which OnStart
        /// reads.
        /// </summary>
        protected override void OnInitialize()
        {
        }

        /// <summary>
        /// Because the method is async void, the outcome reaches the caller only through
        /// Complete(true) or Complete(false), never through a task.
        /// </summary>
        protected override async void OnStart()
        {
            // A duplicate ends the flow silently, with no tracking and no popup.
            if (_registrationReminderService.WillDuplicateSharingReminder(Sharing))
            {
                Complete(false);
                return;
            }

            // The base helper fills the {0} slot. The close event below reuses the same prefix.
            TrackCatogorizedMessage("/reminder/{0}/");

            // Any result that is not completed goes to the close branch at the bottom and
            // completes false.
            var result = await ViewContext.Show(Popup, StopToken);
            if (result.IsCompleted)
            {
                // Whyconnect leads to a second popup. Any other completed choice, Connect among
                // them, logs in at once.
                if (result.Result == RegistrationInfoPopupResult.Whyconnect)
                {
                    // The lambda defers building the details popup until the overlay helper asks
                    // for it.
                    var connectResult = await this.CreateAndShowPopup(_loadingOverlayFactory, ()=>GetRegistrationInfoDetailsPopup());
                    if (connectResult.IsCompleted)
                    {
                        // This is reached only when the details popup completes, and that happens
                        // when its connect button closes it.
                        DispatchBubblingEvent(new Login());

                        _analytics.TrackUI("/fconnect/from-reminder-info-details/");
                        Complete(true);
                    }
                    else
                    {
                        Complete(false);
                    }
                }
                else
                {
                    DispatchBubblingEvent(new Login());
                    _analytics.TrackUI("/fconnect/from-reminder/");

                    Complete(true);
                }
            }
            else
            {
                TrackCatogorizedMessage("/reminder/{0}/close");
                Complete(false);
            }
        }

        /// <summary>
        /// Wraps a WhyConnect control in a PopupContract. Its ConnectCommand closes the popup with
        /// Unit.Nothing, and OnStart treats that completed result as consent to connect.
        /// </summary>
        protected override Popup<Evtero.Unit> GetRegistrationInfoDetailsPopup()
        {
            var control = _uiFactory.CreateAndInitialize<WhyConnect>();
            var popop = new PopupContract<Evtero.Unit>(control);
            control.ConnectCommand += () =>
            {
                popop.DoClose(Evtero.Unit.Nothing);
            };

            return popop;
        }
    }
}
