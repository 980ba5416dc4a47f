using System;
using System.Threading;
using System.Threading.Tasks;
using Core;
using Core.Utils;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;

namespace SOLMETOR.Areas.Bonus
{
    /// <summary>
    /// The hourly bonus: its step and ready time come from the session's bonus model, Value is the
    /// amount of the last collect.
    /// </summary>
    public class SpecialBonusService
    {
        private readonly BonusApi _bonusApi;
        private readonly GameSession _gameSession;
        private readonly ExecutionStrategies _executionStrategies;

        public SpecialBonusService(BonusApi bonusApi, GameSession gameSession, ExecutionStrategies executionStrategies)
        {
            _bonusApi = bonusApi;
            _gameSession = gameSession;
            _executionStrategies = executionStrategies;
        }

        public int Value { get; private set; }

        public int Counter => _gameSession.BonusModel.Counter;

        public DateTime ReadyTime => _gameSession.BonusModel.ReadyTime;

        /// <summary>
        /// A successful collect stores the balance and the next bonus step, then hands the amount
        /// and the step to showCollected. An already collected bonus calls showAlreadyCollected,
        /// any other failure showError.
        /// </summary>
        public async Task Collect(IViewContext viewContext, Action showError, Func<Task> showAlreadyCollected,
            Func<int, int, Task> showCollected, CancellationToken stopToken)
        {
            var alreadyCollected = false;
            var response = await Exec.AsyncBlock(() => _bonusApi.CollectHourlyBonus())
                .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, viewContext, null, stopToken))
                .With(func => _executionStrategies.ExecuteOnException(
                    func,
                    () =>
                    {
                        alreadyCollected = true;
                        return showAlreadyCollected();
                    },
                    (ApiResponseException ex) => ServerErrorRegistry.IsBonusAlreadyCollectedError(ex.ErrorCode),
                    (CollectHourlyBonusResponse)null))
                .With(func => _executionStrategies.ReturnOnRecoverableException(func, (CollectHourlyBonusResponse)null))
                .Build();

            if (response == null)
            {
                if (!alreadyCollected)
                {
                    showError();
                }
                return;
            }

            _gameSession.Balance = response.balance;
            var bonusInfo = response.bonusInfo ?? await Exec.AsyncBlock(() => _bonusApi.GetHourlyBonus())
                .With(func => _executionStrategies.IgnoreException<AppException, SpecialBonusInfo>(func))
                .Build();
            if (bonusInfo != null)
            {
                _gameSession.UpdateBonus(bonusInfo);
            }
            Value = (int)(response.bonusValue ?? 0);
            await showCollected(Value, Counter);
        }
    }
}
