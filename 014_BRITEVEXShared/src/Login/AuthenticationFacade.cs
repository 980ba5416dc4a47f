/*
 * Logs the player in either with a standalone account or through a social network, and turns each
 * server login response into a GameSession built by the injected factory. Both login paths save
 * the last login mode in app settings, copy bonus and feature flags from the response onto the
 * session, and publish UserLoggedIn on the session event aggregator; registration is signalled
 * separately through UserRegistered. The standalone path registers and retries when the server
 * reports an unregistered user. Two probe methods authenticate or log in without building a game
 * session or publishing events.
 */
using System.Threading.Tasks;
using Communicator.Core;
using Core;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Auth;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.RegistrationReminders;
using BRITEVEX.Shared.Server.Model;
using BRITEVEX.Shared.Settings;
using XLog;

namespace BRITEVEX.Shared.Login
{
    public class AuthenticationFacade
    {
        private readonly SessionEventAggregator _eventAggregator;
        private readonly AuthenticationApi _authenticationApi;
        private readonly ISocialNetwork _socialNetwork;
        private readonly IDeviceInfo _deviceInfo;
        private readonly AppSettings _appSettings;
        private readonly RegistrationReminderSettings _registrationReminderSettings;
        private readonly GameSession.Factory _gameSessionFactory;
        private readonly RenvatraAnalytics _analytics;

        private static readonly Logger Log = LogManager.Default.GetLogger("AuthenticationFacade");

        public AuthenticationFacade(
            SessionEventAggregator eventAggregator,
            AuthenticationApi authenticationApi,
            ISocialNetwork socialNetwork,
            IDeviceInfo deviceInfo,
            AppSettings appSettings,
            RegistrationReminderSettings registrationReminderSettings,
            GameSession.Factory gameSessionFactory,
            RenvatraAnalytics analytics)
        {
            _eventAggregator = eventAggregator;
            _authenticationApi = authenticationApi;
            _socialNetwork = socialNetwork;
            _deviceInfo = deviceInfo;
            _appSettings = appSettings;
            _registrationReminderSettings = registrationReminderSettings;
            _gameSessionFactory = gameSessionFactory;
            _analytics = analytics;
        }

        /// <summary>
        /// This and Api read from the social network object on each access; nothing is cached here.
        /// </summary>
        public string[] GrantedPermissions
        {
            get { return _socialNetwork.GrantedPermissions; }
        }

        public string Api
        {
            get { return _socialNetwork.Api; }
        }

        /// <summary>
        /// Tries a standalone login first; on UserIsNotRegisteredException it registers, logs in
        /// again and marks the session as a first login. A failure in the register call or the
        /// second login is not caught and reaches the caller. UserLoggedIn is already published
        /// inside CreateStandAloneGameSession, so in the registration case it fires before
        /// IsFirstLogin is set and before UserRegistered.
        /// </summary>
        public async Task<GameSession> LoginWithStandalone()
        {
            Log.Info("Starting SA login");
            GameSession gameSession;
            try
            {
                gameSession = await CreateStandAloneGameSession();
            }
            catch (UserIsNotRegisteredException)
            {
                await _authenticationApi.StandaloneRegister();
                gameSession = await CreateStandAloneGameSession();
                gameSession.IsFirstLogin = true;

                _eventAggregator.UserRegistered.OnNext(LoginMode.Standalone);
            }

            return gameSession;
        }

        /// <summary>
        /// Shared by both attempts in LoginWithStandalone. It saves Standalone as the last login
        /// type and refreshes the reminder settings before building the session; the factory's
        /// third argument is true only when the response ErrorCode is -705.
        /// </summary>
        private async Task<GameSession> CreateStandAloneGameSession()
        {
            var response = await _authenticationApi.StandaloneLogin();
            var responseData = response.Data;

            _appSettings.LastLoginType.Value = LoginMode.Standalone;
            InitRegistrationReminderSettings(responseData);

            GameSession result = _gameSessionFactory(ServerSession.CreateStandalone(responseData.user_id,
                                                                                    responseData.session_id,
                                                                                    _deviceInfo.StandaloneClientType),
                                                     LoginMode.Standalone,
                                                     response.ErrorCode == -705);
            result.WelcomeBonus = responseData.welcome_bonus;
            result.IsTrsEnabled = responseData.trs_state;
            result.IsSoftUpdate = responseData.soft_update;
            // Session type, registration state and status bonus are copied only when the response
            // enables trs; otherwise those session values stay as the factory left them.
            if (result.IsTrsEnabled)
            {
                result.SessionType = responseData.session_type;
                result.RegistrationState = responseData.user_registration_state;
                result.StatusBonus = responseData.status_bonus;
            }
            _eventAggregator.UserLoggedIn.OnNext(result);
            return result;
        }

        /// <summary>
        /// Overwrites all five reminder fields from the login response on every standalone login,
        /// so values from an earlier login never survive.
        /// </summary>
        private void InitRegistrationReminderSettings(LoginResponse response)
        {
            _registrationReminderSettings.IsAssociated = response.is_associated;
            _registrationReminderSettings.CoolDown = response.cool_down;
            _registrationReminderSettings.LastReminderTs = response.last_reminder_ts;
            _registrationReminderSettings.TheNewUserCoolDown = response.the_new_user_cool_down;
            _registrationReminderSettings.TheNewUserUpToDays = response.the_new_user_up_to_days;
        }

        /// <summary>
        /// Authenticates with the social network, fetches the current profile and hands it to the
        /// overload below, which does the server login.
        /// </summary>
        public async Task<GameSession> LoginWithSocialNetwork()
        {
            Log.Info("Getting SN state");
            await _socialNetwork.AuthenticateAsync(false);

            SocialNetworkUserInfo socialNetworkUser = await _socialNetwork.GetMe();
            var gameSession = await LoginWithSocialNetwork(socialNetworkUser);
            return gameSession;
        }

        /// <summary>
        /// Logs in on the server with the profile's id and access token; the resulting session
        /// keeps the profile in SocialNetworkProfile.
        /// </summary>
        public async Task<GameSession> LoginWithSocialNetwork(SocialNetworkUserInfo socialNetworkUser)
        {
            Log.Info("Starting SN login");
            var response = await _authenticationApi.SocialLogin(socialNetworkUser.Id, socialNetworkUser.AccessToken);
            var responseData = response.Data;

            _appSettings.LastLoginType.Value = LoginMode.Social;
            GameSession gameSession = _gameSessionFactory(ServerSession.CreateSocial(responseData.user_id, responseData.session_id,
                                                                               socialNetworkUser.Id,
                                                                               _deviceInfo.SocialNetworkClientType),
                                                          LoginMode.Social,
                                                          response.ErrorCode == -705);
            gameSession.SocialNetworkProfile = socialNetworkUser;
            // IsJustMerged is read and then cleared, so a merge counts as a first login only for
            // the next social login after the flag is set.
            var isJustMerged = _appSettings.IsJustMerged.Value;
            if (isJustMerged)
            {
                _appSettings.IsJustMerged.Value = false;
            }
            // First login when the server returns ErrorCode 1 or a merge just happened; for
            // example ErrorCode 0 with IsJustMerged false gives false.
            gameSession.IsFirstLogin = response.ErrorCode == 1 || isJustMerged;

            gameSession.WelcomeBonus = responseData.welcome_bonus;
            gameSession.IsTrsEnabled = responseData.trs_state;
            gameSession.IsSoftUpdate = responseData.soft_update;
            if (gameSession.IsTrsEnabled)
            {
                gameSession.SessionType = responseData.session_type;
                gameSession.RegistrationState = responseData.user_registration_state;
                gameSession.StatusBonus = responseData.status_bonus;
            }

            // Unlike the standalone path, UserRegistered is published here before UserLoggedIn.
            if (gameSession.IsFirstLogin)
            {
                _eventAggregator.UserRegistered.OnNext(LoginMode.Social);
            }

            _eventAggregator.UserLoggedIn.OnNext(gameSession);

            return gameSession;
        }

        /// <summary>
        /// Only authenticates and returns the profile; there is no server login, no settings change
        /// and no event.
        /// </summary>
        public async Task<SocialNetworkUserInfo> TryAuthenticateWithSocialNetwork()
        {
            await _socialNetwork.AuthenticateAsync(false);

            return await _socialNetwork.GetMe();
        }

        /// <summary>
        /// Checks whether a standalone login succeeds: returns a bare ServerSession, or null when
        /// the API throws ApiResponseException. Unlike CreateStandAloneGameSession it saves no
        /// settings and publishes nothing; exceptions of other types propagate.
        /// </summary>
        public async Task<ServerSession> TryGetStandaloneAccountForDevice()
        {
            try
            {
                var loginResponse = await _authenticationApi.StandaloneLogin();

                return ServerSession.CreateStandalone(loginResponse.Data.user_id, loginResponse.Data.session_id,
                                                      _deviceInfo.StandaloneClientType);
            }
            catch (ApiResponseException)
            {
                return null;
            }
        }
    }
}
