using System.Threading.Tasks;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Infra.Communicators;
using BRITEVEX.Shared.API.Model.Auth;
using BRITEVEX.Shared.Analytics.AppsFlyer;
using BRITEVEX.Shared.Analytics.SessionTracking;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Server.Model;
using BRITEVEX.Shared.Settings;

namespace BRITEVEX.Shared.API
{
    /// <summary>
    /// Device (standalone) and social network login, device registration and the merge of a
    /// standalone account into a social one. Every request carries the device identification and
    /// the stored tracking data.
    /// </summary>
    public class AuthenticationApi : ApiBase
    {
        private const int UserNotRegisteredErrorCode = -10000;

        private static readonly long[] SocialLoginAllowedErrorCodes = { 1L, -705L };

        protected static readonly RpcAddress CommonRpc = new RpcAddress(ServerCommunicator.Main, "Common");

        private readonly IDeviceInfo _deviceInfo;
        private readonly IIdService _idService;
        private readonly AppSettings _appSettings;
        private readonly SessionTrackingService _sessionTrackingService;
        private readonly IAppsFlyer _appsFlyer;

        public AuthenticationApi(
            ApiRequestManager apiRequestManager,
            IDeviceInfo deviceInfo,
            IIdService idService,
            AppSettings appSettings,
            SessionTrackingService sessionTrackingService,
            IAppsFlyer appsFlyer)
            : base(apiRequestManager)
        {
            _deviceInfo = deviceInfo;
            _idService = idService;
            _appSettings = appSettings;
            _sessionTrackingService = sessionTrackingService;
            _appsFlyer = appsFlyer;
        }

        /// <summary>
        /// Throws UserIsNotRegisteredException when the server knows no account for this device.
        /// </summary>
        public async Task<UniformResponse<LoginResponse>> StandaloneLogin()
        {
            var request = await CreateRequest(new StandaloneLoginRequest(), _deviceInfo.StandaloneClientType).ConfigureAwait(false);
            try
            {
                return await MakeRequestSafe<LoginResponse>(CommonRpc, () => request, true, ApiRequestManager.IgnorableErrorCodes).ConfigureAwait(false);
            }
            catch (ApiResponseException e)
            {
                e.TryWrap(new ExPair(UserNotRegisteredErrorCode, ex => new UserIsNotRegisteredException(ex)));
                throw;
            }
        }

        public async Task<RegisterResponse> StandaloneRegister()
        {
            var request = await CreateRequest(new StandaloneRegisterRequest(), _deviceInfo.StandaloneClientType).ConfigureAwait(false);
            return await MakeRequest<RegisterResponse>(CommonRpc, () => request, true).ConfigureAwait(false);
        }

        /// <summary>
        /// Error code 1 (a new account) and -705 come back in the response instead of being thrown.
        /// </summary>
        public async Task<UniformResponse<LoginResponse>> SocialLogin(string userSnId, string accessToken)
        {
            var request = await CreateRequest(new SocialLoginRequest(), _deviceInfo.SocialNetworkClientType).ConfigureAwait(false);
            request.user_sn_id = userSnId;
            request.access_token = accessToken;
            return await MakeRequestSafe<LoginResponse>(CommonRpc, () => request, true, SocialLoginAllowedErrorCodes).ConfigureAwait(false);
        }

        /// <summary>
        /// Associates this device's standalone account with the social account of the given
        /// session.
        /// </summary>
        public async Task Merge(ServerSession session, string accessToken, string targetId)
        {
            var request = new MergeRequest
            {
                user_id = session.UserId,
                session_id = session.SessionId,
                user_sn_id = session.UserSnId,
                guid = _appSettings.Guid.Value,
                device = _deviceInfo.DeviceName,
                access_token = accessToken,
                target_id = targetId
            };
            await _idService.FillIdentificationAsync(request).ConfigureAwait(false);

            await MakeRequest<object>(CommonRpc.WithExpectNullData(), () => request, true).ConfigureAwait(false);
        }

        private async Task<T> CreateRequest<T>(T request, ClientType clientType) where T : AuthRequestBase
        {
            request.guid = _appSettings.Guid.Value;
            request.os = _deviceInfo.OsName + " " + _deviceInfo.OsVersion;
            request.device = _deviceInfo.DeviceName;
            request.footprint = _idService.CalculateFootprint();
            request.platform = (byte)_deviceInfo.ServerPlatformType;
            request.client_type_id = (byte)clientType;
            request.app_version = _deviceInfo.ApplicationVersion;
            request.apps_flyer_id = _appsFlyer.AppsFlyerId;
            _sessionTrackingService.FillAuthenticationRequest(request);

            await _idService.FillIdentificationAsync(request).ConfigureAwait(false);
            return request;
        }
    }
}
