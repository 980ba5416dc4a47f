/*
 * Fetches user info from the lobby through a ReturnOnException strategy. When a non-null result
 * comes back, it stores the result in the session and copies the session's user id into app
 * settings.
 */
namespace SOLMETOR
{
    using System;
    using System.Threading.Tasks;
    using SF.Common;
    using global::Core.Utils;
    using BRITEVEX.Shared.API;
    using BRITEVEX.Shared.Common;
    using BRITEVEX.Shared.Common.Model;
    using BRITEVEX.Shared.Settings;

    public class SyncUserInfoCommand : CommandBase
    {
        private readonly LobbyApi _lobbyApi;

        private readonly ExecutionStrategies _executionStrategies;

        private readonly GameSession _gameSession;

        private readonly AppSettings _appSettings;

        public SyncUserInfoCommand(LobbyApi lobbyApi, ExecutionStrategies executionStrategies, GameSession gameSession, AppSettings appSettings)
        {
            _lobbyApi = lobbyApi;
            _executionStrategies = executionStrategies;
            _gameSession = gameSession;
            _appSettings = appSettings;
        }

        public async Task Execute()
        {
            var userInfo = await Exec.AsyncBlock(async () => await _lobbyApi.GetUserInfo())
                .With(func => _executionStrategies.ReturnOnException(func))
                .Build();
            // A null result leaves both the session and the settings untouched.
            if (userInfo != null)
            {
                _gameSession.SetUser(userInfo);
                // The id is read back from the session after SetUser rather than from userInfo, so
                // the settings get whatever the session now holds.
                _appSettings.UserId.Value = _gameSession.Session.UserId;
            }
        }
    }
}
