/*
 * Recovers from lost-session API errors by logging in again and storing the new session id in
 * GameSession. Process acts only on exceptions CanHandle accepts, and at most once per minute. In
 * Facebook mode it first probes the social network; when the probe reports true it
 * re-authenticates with the social network and replaces the stored profile before the server
 * login. Social relogin failures surface as ApiResponseException, and a declined permission or a
 * cancelled authorization puts the handler into a mode where every later social relogin throws at
 * once without prompting the player.
 */
using System;
using System.Threading.Tasks;
using SF.Common.SocialNetwork;
using Core.Utils;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Login;
using XLog;

namespace BRITEVEX.Arena.Login
{
    using Shared.Analytics;
    using Shared.Analytics.EventStreaming.Events;
    using Shared.Common;
    using Core;
    using Shared.Common.Model;

    public class SessionLostExceptionHandler : IExceptionProcessor
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("SessionLostExceptionHandler");

        private readonly GameSession _gameSession;
        private readonly AuthenticationApi _authenticationApi;

        private readonly RenvatraAnalytics _analytics;
        private readonly AuthenticationFacade _authenticationFacade;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly ISocialNetwork _socialNetwork;

        /// <summary>
        /// MinValue makes the first handled error always pass the one-minute check.
        /// </summary>
        private DateTime _lastReconnect = DateTime.MinValue;
        /// <summary>
        /// Set only in ReloginToSocialNetwork and never cleared, so after one declined or cancelled
        /// authorization the player is not prompted again by this handler.
        /// </summary>
        private bool _alwaysThrowMode;

        public SessionLostExceptionHandler(
            GameSession gameSession, 
            AuthenticationApi authenticationApi, 
            RenvatraAnalytics analytics, 
            AuthenticationFacade authenticationFacade, 
            ExecutionStrategies executionStrategies, 
            ISocialNetwork socialNetwork)
        {
            _gameSession = gameSession;
            _authenticationApi = authenticationApi;
            _analytics = analytics;
            _authenticationFacade = authenticationFacade;
            _executionStrategies = executionStrategies;
            _socialNetwork = socialNetwork;
        }

        public async Task Process(AppException ex)
        {
            if (CanHandle(ex))
            {
                if (DateTime.Now - _lastReconnect > TimeSpan.FromMinutes(1))
                {
                    // The time is recorded before the relogin, so a relogin that throws still
                    // suppresses further attempts for a minute. For example, a second error 40
                    // seconds after the first is only logged, while one arriving after 61 seconds
                    // is processed.
                    _lastReconnect = DateTime.Now;

                    if (_gameSession.LoginMode == Communicator.Core.LoginMode.Facebook)
                    {
                        // If ReloginToSocialNetwork throws, the exception leaves Process and the
                        // server login below is not attempted.
                        bool changed = await TokenExpired();

                        if (changed)
                        {
                            await ReloginToSocialNetwork("silent_relogin_on_session_lost");
                        }
                    }
                    
                    Log.Info("Making relogin due to invalidSession error");

                    if(_gameSession.LoginMode == Communicator.Core.LoginMode.Facebook)
                    {
                        var loginResponse = await _authenticationApi.SocialLogin(_gameSession.SocialNetworkProfile.Id, _gameSession.SocialNetworkProfile.AccessToken);
                        _gameSession.Session.SessionId = loginResponse.Data.session_id;
                    }
                    else
                    {
                        var loginResponse = await _authenticationApi.StandaloneLogin();
                        _gameSession.Session.SessionId = loginResponse.Data.session_id;
                    }
                }
                else
                {
                    Log.Info("Ignoring session lost as process earlier");
                }
            }
        }
        
        private Task<bool> TokenExpired()
        {
            // The block itself yields false when GetMe completes; the wrapping strategy is given
            // true as the value used when the ignored exception path is taken.
            return Exec.AsyncBlock(async () =>
            {
                await _socialNetwork.GetMe();

                return false;
            }).With(func => _executionStrategies.IgnoreException<Exception, bool>(func, true)).Build();
        }

        private async Task ReloginToSocialNetwork(string source)
        {
            // Fails fast without opening any authentication prompt once the player has declined or
            // cancelled.
            if (_alwaysThrowMode)
                throw new ApiResponseException("Social login failed");

            SocialNetworkUserInfo socialNetworkUser;

            try
            {
                socialNetworkUser = await LoginToFacebook(source);
            }
            catch (SocialNetworkException e)
            {
                // Only these two error types switch on the throw-always mode; other social errors
                // still allow a later retry.
                if (e.ErrorType == SocialErrorType.PermissionDeclined || e.ErrorType == SocialErrorType.AuthorizationCancelled)
                {
                    _alwaysThrowMode = true;
                }

                Log.Info("Failed to login to social network on silent relogin.", e);

                throw new ApiResponseException("Social login failed");
            }

            // A null user from authentication is treated as a failure, so the stored profile is
            // never replaced with null.
            if (socialNetworkUser == null)
            {
                Log.Info("socialNetworkUser is null");
                throw new ApiResponseException("Social login failed");
            }

            _gameSession.SocialNetworkProfile = socialNetworkUser;
            
        }

        /// <summary>
        /// Brackets the interactive authentication with analytics events: a start event, then a
        /// success event carrying the granted permissions joined by commas, or a decline event when
        /// a SocialNetworkException occurs. Other exception types propagate without a decline
        /// event.
        /// </summary>
        private async Task<SocialNetworkUserInfo> LoginToFacebook(string source)
        {
            SocialNetworkUserInfo socialNetworkInfo;

            try
            {
                _analytics.LogEvent(() => new FacebookLoginEvent(
                    "LOGIN_SCREEN_PROCESS_STARTED",
                    source,
                    string.Empty,
                    string.Empty,
                    "0",
                    _authenticationFacade.Api));

                socialNetworkInfo = await _socialNetwork.AuthenticateAsync(true);

                _analytics.LogEvent(() => new FacebookLoginEvent(
                    "LOGIN_SCREEN_SUCCESS",
                    source,
                    string.Join(",", _authenticationFacade.GrantedPermissions),
                    string.Empty,
                    "0",
                    _authenticationFacade.Api));
            }
            catch (SocialNetworkException)
            {
                _analytics.LogEvent(() => new FacebookLoginEvent(
                    "LOGIN_SCREEN_DECLINE",
                    source,
                    string.Empty,
                    string.Empty,
                    "0",
                    _authenticationFacade.Api));

                // Rethrown so ReloginToSocialNetwork can inspect the error type and decide on
                // throw-always mode.
                throw;
            }

            return socialNetworkInfo;
        }

        public bool CanHandle(AppException exception)
        {
            var apiException = exception as ApiResponseException;

            // Only an ApiResponseException with error code -11 qualifies; any other AppException,
            // or a null one, is ignored by Process.
            return apiException != null
                   && apiException.ErrorCode == -11L;
        }
    }
}
