namespace BRITEVEX.Shared.Analytics.FbEvent {
    /// <summary>Заглушка для <see cref="IFbEventLogger"/>, не отправляющая события.</summary>
    /// <since>25.07.2017</since>
    public class FbEventLoggerStub : IFbEventLogger {
        #region Implementation of IFbEventLogger

        /// <summary>
        /// Пользователь достиг определенного в игре уровня (например, получил новый уровень игрока или 
        /// это случилось при определенной вехе игры, и т. п).
        /// </summary>
        /// <param name="level">Целевой уровень.</param>
        /// <since>25.07.2017</since>
        public void LevelAchieved(long level) {
            // Ничего делать не нужно
        }

        /// <summary>
        /// Приложение было установлено и пользователь впервые запускает его.
        /// </summary>
        /// <since>25.07.2017</since>
        public void AppInstalled() {
            // Ничего делать не нужно
        }

        /// <summary>
        /// Пользователь запрашивает бесплатный предмет (обычно для "универсального" подарка) 
        /// как собственно, так и получение - одним вызовом.
        /// </summary>
        /// <param name="giftAction">Действие с подарком.</param>
        /// <since>25.07.2017</since>
        public void ClaimedItem(string giftAction) {
            // Ничего делать не нужно
        }

        /// <summary>
        /// Пользователь начал процесс покупки.
        /// </summary>
        /// <param name="cost">Стоимость покупаемого предмета.</param>
        /// <param name="currency">Валюта в которой указана цена.</param>
        /// <param name="contentId">
        /// Общий ID для товаров (ID из Effect или BILLING_CODE).
        /// </param>
        /// <since>25.07.2017</since>
        public void InitiatedCheckout(double cost, string currency, string contentId) {
            // Ничего делать не нужно
        }

        /// <summary>
        /// Пользователь инициировал покупку, но отменил её до получения успешного подтверждения об оплате.
        /// </summary>
        /// <param name="cost">Стоимость покупаемого предмета.</param>
        /// <param name="currency">Валюта в которой указана цена.</param>
        /// <param name="contentId">
        /// Общий ID для товаров (ID из Effect или BILLING_CODE).
        /// </param>
        /// <since>25.07.2017</since>
        public void PurchaseCancelled(double cost, string currency, string contentId) {
            // Ничего делать не нужно
        }

        /// <summary>
        /// Пользователь совершил покупку.
        /// </summary>
        /// <param name="cost">Стоимость покупаемого предмета.</param>
        /// <param name="currency">Валюта в которой указана цена.</param>
        /// <param name="contentId">
        /// Общий ID для товаров (ID из Effect или BILLING_CODE).
        /// </param>
        /// <since>25.07.2017</since>
        public void Purchase(double cost, string currency, string contentId) {
            // Ничего делать не нужно
        }

        /// <summary>
        /// Игрок приступил к игре или отменил игру.
        /// </summary>
        /// <param name="playingStatus">Статус игрового процесса.</param>
        /// <since>25.07.2017</since>
        public void UserActivity(string playingStatus) {
            // Ничего делать не нужно
        }

        #endregion
    }
}
