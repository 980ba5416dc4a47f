/*
 * Runs a social network sign-in and completes with the signed-in user, or with null when sign-in
 * fails or is abandoned. OnStart shows an overlay and runs LoginToFacebook under retry and
 * error-popup strategies. When a standalone account was supplied, it also signs in to the server
 * with the social credentials and merges that account. CompleteAuthentication logs success or
 * failure analytics and sets the controller result. OnInitialize creates the ViewContext that the
 * overlay and popups use, and OnDispose releases it.
 */
using System;
using System.Threading.Tasks;
using Communicator.Core;
using Core;
using Evtero;
using SF.Common.Controllers.Infra;
using SF.Common.Logging;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using SF.Common.UI.ViewContext;
using Core.Utils;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Auth;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Server.Model;
using BRITEVEX.Shared.Settings;
using XLog;

namespace BRITEVEX.Shared.Login
{
    public class SocialNetworkLoginController : ControllerWithResultBase<SocialNetworkUserInfo>
    {
        private readonly IDeviceInfo _deviceInfo;
        private readonly SessionEventAggregator _eventAggregator;
        private readonly ControllerFactory _controllerFactory;
        private readonly AuthenticationApi _authenticationApi;
        private readonly ISocialNetworkLoginControllerUI _ui;
        private readonly AuthenticationFacade _authenticationFacade;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly IOverlayFactory _overlayFactory;
        private readonly ViewContext.Factory _viewContextFactory;
        private readonly RenvatraAnalytics _analytics;
        private readonly AppSettings _appSettings;
        /// <summary>
        /// When a caller sets this, a successful sign-in is merged into that standalone account.
        /// Left null, the social user is completed without any server call.
        /// </summary>
        public AccountInfo StandaloneAccountInfo;
        /// <summary>
        /// Origin of the sign-in, reported in the login analytics events; null is logged as
        /// "unknown".
        /// </summary>
        public string Source;

        /// <summary>
        /// Whether the sign-in waits to merge into the standalone account; false drops that account.
        /// </summary>
        public bool NeedDefer
        {
            get { return StandaloneAccountInfo != null; }
            // Assigning true has no effect; only assigning StandaloneAccountInfo can make
            // NeedDefer true.
            set
            {
                if (!value)
                {
                    StandaloneAccountInfo = null;
                }
            }
        }

        private static Logger Log = LogManager.Default.GetLogger("SocialNetworkLoginController");

        public SocialNetworkLoginController(IDeviceInfo deviceInfo, SessionEventAggregator eventAggregator,
                                            ControllerFactory controllerFactory, AuthenticationApi authenticationApi,
                                            ISocialNetworkLoginControllerUI ui, AuthenticationFacade authenticationFacade,
                                            ExecutionStrategies executionStrategies,
                                            IOverlayFactory overlayFactory, ViewContext.Factory viewContextFactory,
                                            RenvatraAnalytics analytics, AppSettings appSettings)
        {
            _deviceInfo = deviceInfo;
            _eventAggregator = eventAggregator;
            _controllerFactory = controllerFactory;
            _authenticationApi = authenticationApi;
            _authenticationFacade = authenticationFacade;
            _executionStrategies = executionStrategies;
            _overlayFactory = overlayFactory;
            _viewContextFactory = viewContextFactory;
            _ui = ui;
            _analytics = analytics;
            _appSettings = appSettings;
        }

        protected override void OnInitialize()
        {
            ViewContext = _viewContextFactory(Canvas, "");
        }

        protected override async void OnStart()
        {
            _analytics.LogEvent(() => new LoginFbEvent());

            // The overlay stays up through the sign-in and the merge. It is removed when the using
            // block ends, after the result has been completed.
            using (_overlayFactory.Show(ViewContext))
            {
                // Session-invalidated and cancelled social errors are ignored instead of showing
                // the error popup. Other recoverable errors show the Facebook error popup, and a
                // missing connection triggers the retry popup.
                var socialNetworkUser = await Exec.AsyncBlock(LoginToFacebook)
                                  .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, null, StopToken))
                                  .With(func => _executionStrategies.IgnoreException<SocialNetworkException, SocialNetworkUserInfo>(func, null,
                                                    ex => ex.ErrorType == SocialErrorType.SessionInvalidated ||
                                                          ex.ErrorType == SocialErrorType.OperationCancelled))
                                  .With(func => _executionStrategies.ExecuteOnRecoverableException(func, ShowFacebookErrorPopup))
                                  .Build();

                if (socialNetworkUser != null)
                {
                    if (StandaloneAccountInfo != null)
                    {
                        // Social login and merge run as one block. No internet retries behind a
                        // popup, and server maintenance opens the maintenance controller. Any
                        // AppException is swallowed, so completion below still reports the social
                        // user.
                        await Exec.AsyncBlock(async () =>
                        {
                            var response = await _authenticationApi.SocialLogin(socialNetworkUser.Id, socialNetworkUser.AccessToken);

                            // An error code of 1 marks the app as just merged and publishes a
                            // FacebookCode registration before the merge call.
                            if (response.ErrorCode == 1)
                            {
                                _appSettings.IsJustMerged.Value = true;
                                _eventAggregator.UserRegistered.OnNext(LoginMode.FacebookCode);
                            }

                            Log.Info("Associating SA with SN {0}", socialNetworkUser.Id);
                            // The merge uses a server session built from the social login's user
                            // and session ids, the social id and the device client type, together
                            // with the social access token.
                            await _authenticationApi.Merge(ServerSession.CreateSocial(response.Data.user_id,
                                                                                      response.Data.session_id, socialNetworkUser.Id,
                                                                                      _deviceInfo.SocialNetworkClientType),
                                                           socialNetworkUser.AccessToken, socialNetworkUser.Id);
                        })
                        .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, StopToken))
                        .With(func => _executionStrategies.ExecuteOnException<ServerUnderMaintenanceException>(func, OnMaintenance))
                        .With(func => _executionStrategies.IgnoreException<AppException>(func))
                        .Build();
                    }

                    CompleteAuthentication(socialNetworkUser);
                    return;
                }

                // With no social user, the controller completes with null and logs a failed login.
                CompleteAuthentication(null);
            }
        }

        /// <summary>
        /// Wraps the social network authentication with started, success and decline analytics. A
        /// SocialNetworkException is logged and rethrown so the strategies in OnStart decide
        /// whether to retry, ignore it or show a popup.
        /// </summary>
        private async Task<SocialNetworkUserInfo> LoginToFacebook()
        {
            try
            {
                // For analytics
                _analytics.LogEvent(() => new FacebookLoginEvent("LOGIN_SCREEN_PROCESS_STARTED", Source ?? "unknown", string.Empty,
                                                                 string.Empty, "0", _authenticationFacade.Api));

                var socialNetworkInfo = await _authenticationFacade.TryAuthenticateWithSocialNetwork();

                // For analytics
                _analytics.LogEvent(() => new FacebookLoginEvent("LOGIN_SCREEN_SUCCESS", Source ?? "unknown",
                                                                 string.Join(",", _authenticationFacade.GrantedPermissions), string.Empty, "0",
                                                                 _authenticationFacade.Api));
                return socialNetworkInfo;
            }
            catch (SocialNetworkException)
            {
                // For analytics
                _analytics.LogEvent(() => new FacebookLoginEvent("LOGIN_SCREEN_DECLINE", Source ?? "unknown", string.Empty, string.Empty, "0",
                                                                 _authenticationFacade.Api));
                throw;
            }
        }

        /// <summary>
        /// Chooses the success or failure event from whether info is null, then hands info to
        /// Complete as the controller result.
        /// </summary>
        private void CompleteAuthentication(SocialNetworkUserInfo info)
        {
            if (info != null)
            {
                _analytics.LogEvent(() => new LoginSucceededEvent());
            }
            else
            {
                _analytics.LogEvent(() => new LoginFailedEvent());
            }

            Complete(info);
        }

        /// <summary>
        /// Used as the recoverable-exception handler in OnStart; it logs a warning and shows the
        /// popup built by the UI's factory.
        /// </summary>
        private Task ShowFacebookErrorPopup()
        {
            Log.Warn("User login to facebook failed!");
            return this.CreateAndShowPopup(_overlayFactory, _ui.CreateFacebookErrorPopup);
        }

        /// <summary>
        /// Adds a MaintenanceModeController through the overlay factory and awaits it.
        /// </summary>
        private async Task OnMaintenance()
        {
            await this.CreateAndAddController<MaintenanceModeController, Unit>(_controllerFactory, _overlayFactory);
        }

        protected override void OnStop()
        {
        }

        /// <summary>
        /// Releases the ViewContext created in OnInitialize.
        /// </summary>
        protected override void OnDispose()
        {
            ViewContext.Dispose();
        }
    }
}
