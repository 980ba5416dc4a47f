namespace BRITEVEX.Shared.Analytics {
    using System.Threading.Tasks;

    using InAppPurchases;

    using Evtero.Ext;

    using BRITEVEX.Shared.Payments.Service;

    using XLog;

    /// <summary>
    /// Заглушка для платформы без Adx.
    /// </summary>
    /// <since>13.07.2017</since>
    public class AdxStub : IAdx {
        /// <summary>
        /// Only Initialize writes to this log; the send methods stay silent.
        /// </summary>
        private static readonly Logger Log = LogManager.Default.GetLogger("AdxStub");

        #region Implementation of IAdx

        /// <summary>
        /// Алгоритм инициализации.
        /// </summary>
        /// <since>13.07.2017</since>
        /// <returns>Результат работы алгоритма.</returns>
        public Task Initialize() {
            Log.Info("Initialize");
            // Returns an already completed task, so awaiting callers continue at once.
            return TaskUtils.CompletedTask;
        }

        /// <summary>
        /// Получение реферала пользователя.
        /// </summary>
        /// <since>13.07.2017</since>
        /// <returns>Результат работы алгоритма.</returns>
        public Task<string> Referral {
            get {
                // Always yields an empty string and never null, so callers can use the result
                // without a null check.
                return Task.FromResult(string.Empty);
            }
        }

        /// <summary>
        /// Отправка информации по произошевшему событию.
        /// </summary>
        /// <param name="eventName">Название события.</param>
        /// <param name="data">Данные события.</param>
        /// <since>13.07.2017</since>
        /// <returns>Результат работы алгоритма.</returns>
        public Task SendEvent(string eventName, string data = null) {
            // The event name and data are dropped, and the returned task is already complete.
            return TaskUtils.CompletedTask;
        }

        /// <summary>
        /// Отправка информации о продаже.
        /// </summary>
        /// <param name="data">Информация по продаже.</param>
        /// <param name="payment">Платеж.</param>
        /// <since>13.07.2017</since>
        /// <returns>Результат работы алгоритма.</returns>
        public Task SendSaleEvent(string data, IPayment<PaymentExtra> payment) {
            // Sale data and the payment are dropped in the same way as other events.
            return TaskUtils.CompletedTask;
        }

        #endregion
    }
}
