/*
 * Wraps the bonus game's two server calls, start and choose, in the same execution pipeline. Each
 * call runs through Exec.AsyncBlock and four strategies in order: retry-on-no-internet with a
 * popup, then error handlers for bonus, bonus-already-played and API response exceptions. Each
 * strategy gets a fallback OperationResult. Both calls return the response only when the operation
 * completed, and null otherwise. Start also applies the server's total bet to the bet manager and
 * hides the info panel. The overloads fill in a user choice of 0 or null additional info.
 */
using System.Threading;
using System.Threading.Tasks;
using Core;
using SF.Common.UI;
using Core.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Shared.Common;
using System.Net.Sockets;
using BRITEVEX.Shared.API.Model.Game;
using BRITEVEX.Shared.API.Model.GameNRE;
using Evtero;

namespace SOLMETOR.Slots.Core
{
    public class BonusGameExecutableApi
    {
        private readonly IGameApi _gameApi;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly MachinesExecutionStrategies _machinesExecutionStrategies;
        private readonly MachinesEventAggregator _machinesEventAggregator;
        private readonly BetManager _betManager;

        public BonusGameExecutableApi(IGameApi gameApi, ExecutionStrategies executionStrategies, MachinesExecutionStrategies machinesExecutionStrategies, MachinesEventAggregator machinesEventAggregator, BetManager betManager)
        {
            _gameApi = gameApi;
            _executionStrategies = executionStrategies;
            _machinesExecutionStrategies = machinesExecutionStrategies;
            _machinesEventAggregator = machinesEventAggregator;
            _betManager = betManager;
        }

        public async Task<CommonResponse> Start(int gameId, bool isRestored, int userChoice, IViewContext viewContext, CancellationToken cancellationToken)
        {
            // The strategy order matters: a missing connection is retried before any error popup
            // is considered, and the general API handler comes last.
            var result = await Exec
              .AsyncBlock(() => _gameApi.StartBonusGame(gameId, isRestored, userChoice).AsOperationResult())
              .With(x => _executionStrategies.RetryIfNoInternetWithPopup(x, viewContext, new OperationResult<CommonResponse>(),
                  cancellationToken))
              .With(x => _machinesExecutionStrategies.ShowErrorOnBonusResponseException(x, viewContext, new OperationResult<CommonResponse>(),
                  cancellationToken))
              .With(x => _machinesExecutionStrategies.ShowErrorOnBonusAlreadyPlayedResponseException(x, viewContext, new OperationResult<CommonResponse>(default(CommonResponse)),
                  cancellationToken))
              .With(x => _machinesExecutionStrategies.ShowErrorOnApiResponseException(x, viewContext, new OperationResult<CommonResponse>(), cancellationToken))
              .Build();

            // Side effects run only for a completed, non-null response, so a failed start leaves
            // the current bet and the info panel unchanged.
            if (result != null && result.IsCompleted && result.Result != null)
            {
                // Aligns the client bet with the total bet the server used for this bonus.
                _betManager.SetBetByValue(result.Result.totalbet);
                _machinesEventAggregator.HideInfoPanel.OnNext(Unit.Nothing);
            }

            // A null return reaches the controller's HandleException, which then decides whether
            // to skip the result.
            return result.IsCompleted ? result.Result : null;
        }

        /// <summary>
        /// Start with no choice of room: the user choice sent is 0.
        /// </summary>
        public Task<CommonResponse> Start(int gameId, bool isRestored, IViewContext viewContext, CancellationToken token)
        {
            return Start(gameId, isRestored, 0, viewContext, token);
        }

        /// <summary>
        /// Choose with no additional info.
        /// </summary>
        public Task<CommonResponse> Choose(int gameId, long bonusUniqueId, bool isRestored, int userChoice, IViewContext viewContext, CancellationToken token)
        {
            return Choose(gameId, bonusUniqueId, isRestored, userChoice, null, viewContext, token);
        }

        public async Task<CommonResponse> Choose(int gameId, long bonusUniqueId, bool isRestored, int userChoice, string addInfo, IViewContext viewContext, CancellationToken cancellationToken)
        {
            // Every choose request is sent with BonusCheat.NoCheating; the user choice and unique
            // bonus id come from the caller.
            var result = await Exec
                .AsyncBlock(() => _gameApi.BonusChoose(gameId, userChoice, bonusUniqueId, BonusCheat.NoCheating, addInfo).AsOperationResult())
                .With(x => _executionStrategies.RetryIfNoInternetWithPopup(x, viewContext, new OperationResult<CommonResponse>(), cancellationToken))
                .With(x => _machinesExecutionStrategies.ShowErrorOnBonusResponseException(x, viewContext, new OperationResult<CommonResponse>(default(CommonResponse)), cancellationToken))
                .With(x => _machinesExecutionStrategies.ShowErrorOnBonusAlreadyPlayedResponseException(x, viewContext, new OperationResult<CommonResponse>(default(CommonResponse)), cancellationToken))
                .With(x => _machinesExecutionStrategies.ShowErrorOnApiResponseException(x, viewContext, new OperationResult<CommonResponse>(), cancellationToken))
                .Build();

            // As with Start, an incomplete operation yields null rather than a partial result.
            return result.IsCompleted ? result.Result : null;
        }
    }
}
