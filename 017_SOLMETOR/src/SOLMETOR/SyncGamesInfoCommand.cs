/*
 * Fetches the lobby's game list and its progressive jackpots. When the game list arrives, it
 * stores a newly built games repository in the session. Each request is wrapped by an
 * IgnoreException strategy, with a fresh empty OperationResult given as the fallback. The
 * game-list result alone decides the return value and whether the session changes; a missing
 * jackpot result only passes null to the repository factory.
 */
namespace SOLMETOR
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using global::Core;
    using Newtonsoft.Json;
    using SF.Common;
    using SF.Common.UI;
    using global::Core.Utils;
    using BRITEVEX.Shared.API;
    using BRITEVEX.Shared.API.Model.Lobby;
    using BRITEVEX.Shared.Common;
    using BRITEVEX.Shared.Common.Model;

    public class SyncGamesInfoCommand : CommandBase
    {
        private readonly GamesRepository.Factory _gamesRepositoryFactory;

        private readonly LobbyApi _lobbyApi;

        private readonly GameSession _gameSession;

        private readonly ExecutionStrategies _executionStrategies;

        public SyncGamesInfoCommand(GamesRepository.Factory gamesRepositoryFactory, LobbyApi lobbyApi, GameSession gameSession, ExecutionStrategies executionStrategies)
        {
            _gamesRepositoryFactory = gamesRepositoryFactory;
            _lobbyApi = lobbyApi;
            _gameSession = gameSession;
            _executionStrategies = executionStrategies;
        }

        public async Task<bool> Execute(IViewContext viewContext, CancellationToken token)
        {
            // The session's casino-rooms flag is passed to the lobby request. This strategy is
            // typed on Exception.
            var gamesCheck = await Exec.AsyncBlock(async () => await _lobbyApi.GetGamesInfo(_gameSession.IsCasinoRoomsEnable()).AsOperationResult())
                .With(func => _executionStrategies.IgnoreException<Exception, OperationResult<GameInfoDto[]>>(func, new OperationResult<GameInfoDto[]>()))
                .Build();
            // This strategy is typed on AppException, narrower than the Exception used for the
            // game list.
            var jackpots = await Exec.AsyncBlock(async () => await _lobbyApi.GetProgressiveJackpots().AsOperationResult())
                .With(func => _executionStrategies.IgnoreException<AppException, OperationResult<Dictionary<string, GameJackpotDto[]>>>(func, new OperationResult<Dictionary<string, GameJackpotDto[]>>()))
                .Build();
            // Only a completed game-list result replaces the session's games; otherwise the
            // session keeps what it had.
            if (gamesCheck.IsCompleted)
            {
                _gameSession.SetGames
                    (
                        _gamesRepositoryFactory(gamesCheck.Result, jackpots.IsCompleted ? jackpots.Result : null)
                    );
            }
            // The caller learns only whether the game list synced; the jackpot outcome does not
            // affect this value.
            return gamesCheck.IsCompleted;
        }
    }
}
