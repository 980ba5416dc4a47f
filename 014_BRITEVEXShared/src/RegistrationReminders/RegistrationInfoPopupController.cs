/*
 * Runs one registration-reminder popup and, if the player chooses to connect, a Facebook login,
 * completing with true only when that login succeeds. OnStart first asks
 * RegistrationReminderService whether this would repeat a reminder just shown after a share. It
 * then shows Popup and branches on the result: OpenDetails shows a details popup before the login,
 * and any other completed result goes straight to the login. A successful login raises a bubbling
 * LoginEvent and an analytics hit, and every other path completes with false. The caller must
 * assign Popup, and Sharing where relevant, before start.
 */
using System;
using System.Threading.Tasks;
using Evtero;
using Evtero.Scene;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Navigation.Events;
using GameSession = BRITEVEX.Shared.Common.Model.GameSession;

namespace BRITEVEX.Shared.RegistrationReminders
{
    public class RegistrationInfoPopupController<TPopup> : ControllerWithResultBase<bool>
        where TPopup : Popup<RegistrationInfoPopupResult>
    {
        /// <summary>
        /// Format strings for TrackCatogorizedMessage, where {0} takes the reminder category; for
        /// example, category "levelup" yields "/reminder/levelup/fb_connect".
        /// </summary>
        protected const string OnAppearMessage = "/reminder/{0}/";
        protected const string OnFbClickedMessage = "/reminder/{0}/fb_connect";
        protected const string OnCloseMessage = "/reminder/{0}/close";

        private readonly UIFactory _uiFactory;
        private readonly RenvatraAnalytics _analytics;
        private readonly GameSession _gameSession;
        private readonly ControllerFactory _controllerFactory;
        private readonly RegistrationReminderService _registrationReminderService;
        private readonly IOverlayFactory _loadingOverlayFactory;
        /// <summary>
        /// Once assigned, this controller owns the popup, and OnDispose disposes it.
        /// </summary>
        public TPopup Popup;

        private string _reminderCategory;

        public RegistrationInfoPopupController(UIFactory uiFactory, IOverlayFactory loadingOverlayFactory, RenvatraAnalytics analytics,
            GameSession gameSession, ControllerFactory controllerFactory, RegistrationReminderService registrationReminderService)
        {
            _uiFactory = uiFactory;
            _analytics = analytics;
            _gameSession = gameSession;
            _controllerFactory = controllerFactory;
            _registrationReminderService = registrationReminderService;
            _loadingOverlayFactory = loadingOverlayFactory;
        }

        public BRITEVEX.Shared.Gifts.Model.Sharings.SharingBase Sharing { get; set; }

        public RegistrationInfoPopupController<TPopup> WithReminderCategory(string category)
        {
            _reminderCategory = category;
            return this;
        }

        protected override void OnInitialize()
        {
        }

        protected override async void OnStart()
        {
            // This call also updates the service's share flag, so it must run exactly once per
            // reminder attempt.
            if (_registrationReminderService.WillDuplicateSharingReminder(Sharing))
            {
                Complete(false);
                return;
            }

            TrackCatogorizedMessage(OnAppearMessage);
            var popupResult = await ViewContext.Show(Popup, StopToken);
            // A result that is not completed means the popup was dismissed, or the controller
            // stopped, before a result was chosen.
            if (!popupResult.IsCompleted)
            {
                TrackCatogorizedMessage(OnCloseMessage);
                Complete(false);
                return;
            }

            if (popupResult.Result == RegistrationInfoPopupResult.OpenDetails)
            {
                // Any outcome other than a completed details popup followed by a successful login
                // falls through to Complete(false).
                var closeResult = await this.CreateAndShowPopup(_loadingOverlayFactory, GetRegistrationInfoDetailsPopup);
                if (closeResult.IsCompleted)
                {
                    var socialUserInfo = await LoginToFacebook();
                    if (socialUserInfo != null)
                    {
                        DispatchBubblingEvent(new LoginEvent(socialUserInfo));
                        _analytics.TrackUI("/fconnect/from-reminder-info-details/");
                        Complete(true);
                        return;
                    }
                }
                Complete(false);
            }
            else
            {
                TrackCatogorizedMessage(OnFbClickedMessage);
                var socialUserInfo = await LoginToFacebook();
                if (socialUserInfo != null)
                {
                    DispatchBubblingEvent(new LoginEvent(socialUserInfo));
                    _analytics.TrackUI("/fconnect/from-reminder/");
                    Complete(true);
                    return;
                }
                Complete(false);
            }
        }

        /// <summary>
        /// Subclasses supply the details popup; this default returns null.
        /// </summary>
        protected virtual Popup<Unit> GetRegistrationInfoDetailsPopup()
        {
            return null;
        }

        protected void TrackCatogorizedMessage(string format)
        {
            // Without a category set through WithReminderCategory, the appear, close and connect
            // events are not tracked at all.
            if (!string.IsNullOrEmpty(_reminderCategory))
            {
                _analytics.TrackUI(string.Format(format, _reminderCategory));
            }
        }

        private async Task<SocialNetworkUserInfo> LoginToFacebook()
        {
            // Runs the social login as a child controller under the loading overlay, passing the
            // current session and user info as StandaloneAccountInfo and tagging the source as
            // "reminder".
            var result = await this.CreateAndAddController<SocialNetworkLoginController, SocialNetworkUserInfo>(_controllerFactory,
            _loadingOverlayFactory,
                c =>
                {
                    c.StandaloneAccountInfo = new AccountInfo(_gameSession.Session, _gameSession.UserInfo);
                    c.Source = "reminder";
                });
            if (result.IsCompleted == true)
            {
                return result.Result;
            }

            // Both login paths in OnStart treat this null as a cancelled or failed login.
            return null;
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
            Popup.Dispose();
        }
    }
}
