namespace SOLMETOR
{
    using System.Threading.Tasks;
    using Autofac;
    using Autofac.Core;
    using Communicator.Core;
    using BRITEVEX.Arena.Init;
    using BRITEVEX.Shared.API;
    using BRITEVEX.Shared.API.Model.Auth;
    using BRITEVEX.Shared.Common;
    using BRITEVEX.Shared.Common.Model;

    /// <summary>
    /// Answers the automation server with the device and, once a player is logged in, the session
    /// held in the root controller's auth scope.
    /// </summary>
    public partial class ClassicVegasSlotsGame : ICommunicatorGameInfo
    {
        public async Task FillUserInfo(UserInfo ui)
        {
            var deviceInfo = Bootstrapper.Container.Resolve<IDeviceInfo>();
            ui.clientVersion = deviceInfo.ApplicationVersion;
            ui.deviceId = deviceInfo.DeviceUniqueIdentifier;
            ui.deviceName = deviceInfo.DeviceName;
            ui.platformId = (int)deviceInfo.ServerPlatformType;
            ui.platformType = deviceInfo.PlatformType.ToString();
            ui.graphicDisplaySize = new SizeSubstitute(Platform.GameView.CurrentDisplayMode.Width, Platform.GameView.CurrentDisplayMode.Height);
            var coordinateSystem = ScreenManager.CoordinateSystem;
            ui.graphicCoordinateSystem = new RectangleSubstitute(coordinateSystem.X, coordinateSystem.Y, coordinateSystem.Width, coordinateSystem.Height);
            await Bootstrapper.Container.Resolve<IIdService>().FillIdentificationAsync(new LoginIdentification(ui));

            var authScope = (_rootController as RootController)?.GetAuthScope();
            if (authScope == null)
            {
                return;
            }

            GameSession gameSession;
            try
            {
                gameSession = authScope.Resolve<GameSession>();
            }
            catch (DependencyResolutionException)
            {
                return;
            }

            ui.userDbId = gameSession.Session.UserId;
            ui.userSnId = gameSession.Session.UserSnId;
            ui.sessionId = gameSession.Session.SessionId;
            ui.clientTypeId = (int)gameSession.Session.ClientType;
            ui.loginMode = gameSession.LoginMode;
            ui.firstName = gameSession.FirstName;
            ui.lastName = gameSession.LastName;
            ui.balance = gameSession.Balance;
            ui.experience = gameSession.Experience;
            ui.level = gameSession.UserInfo == null ? 0 : gameSession.UserInfo.level;
            ui.mail = gameSession.SocialNetworkProfile == null ? null : gameSession.SocialNetworkProfile.Email;
        }

        /// <summary>
        /// Takes the identification the id service fills into a login request.
        /// </summary>
        private class LoginIdentification : IDeviceIdentification
        {
            private readonly UserInfo _userInfo;

            public LoginIdentification(UserInfo userInfo)
            {
                _userInfo = userInfo;
            }

            public string Udid { set { _userInfo.loginRequestUdid = value; } }
            public string Guid { set { _userInfo.loginRequestGuid = value; } }
            public string IdForVendor { set { _userInfo.loginRequestVendorId = value; } }
            public string IdForAdvertiser { set { _userInfo.loginRequestAdvertiserId = value; } }
            public string AndroidId { set { _userInfo.loginRequestAndroidId = value; } }
            public string MacAddress { set { } }
            public string OUid { set { _userInfo.loginRequestOuid = value; } }
        }
    }
}
