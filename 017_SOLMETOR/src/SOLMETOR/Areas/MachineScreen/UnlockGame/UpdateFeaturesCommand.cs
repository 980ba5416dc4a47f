/*
 * Requests the listed features from the lobby API and, on success, writes them into the game
 * session. The request runs through Exec.AsyncBlock with a ReturnOnException strategy, which
 * supplies a parameterless OperationResult as the fallback value when the call fails.
 */
using System;
using SOLMETOR.Areas.MachineScreen.UnlockedNewRoom;
using Core;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using Core.Utils;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Assets;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Settings;
using System.Threading.Tasks;
using BRITEVEX.Machines.Controllers.Events;
using Evtero;
using RemoteResources;
using XLog;
using BRITEVEX.Shared.Navigation.Events;

namespace SOLMETOR.Areas.MachineScreen.UnlockGame
{
    public class UpdateFeaturesCommand : CommandBase
    {
        private readonly GameSession _gameSession;
        private readonly LobbyApi _lobbyApi;
        private readonly ExecutionStrategies _executionStrategies;

        public UpdateFeaturesCommand(GameSession gameSession, LobbyApi lobbyApi, ExecutionStrategies executionStrategies)
        {
            _gameSession = gameSession;
            _lobbyApi = lobbyApi;
            _executionStrategies = executionStrategies;
        }

        public async Task<bool> Execute(params GameFeature[] features)
        {
            var result = await Exec.AsyncBlock(async () =>
            {
                var promise = await _lobbyApi.GetFeatures(features);
                return new OperationResult<FeatureDto[]>(promise);
            }).With(func => _executionStrategies.ReturnOnException(func, new OperationResult<FeatureDto[]>())).Build();
            // The session is updated only for a completed result. The same features list is passed
            // along so the session knows which flags were requested.
            if (result.IsCompleted)
            {
                _gameSession.UpdateFeatures(result.Result, features);
            }
            // Tells the caller whether the features were fetched; on false, this call leaves the
            // session's feature flags untouched.
            return result.IsCompleted;
        }
    }
}
