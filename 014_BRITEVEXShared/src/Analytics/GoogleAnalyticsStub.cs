namespace BRITEVEX.Shared.Analytics {
    using System;

    using InAppPurchases;

    using BRITEVEX.Shared.Payments.Service;

    /// <summary>
    /// Заглушка для Google Analytics клиента.
    /// </summary>
    /// <since>03.08.2017</since>
	public class GoogleAnalyticsStub : IGoogleAnalytics {
        #region Implementation of IGoogleAnalytics

        /// <summary>
        /// Отправка данных о просмотре экрана.
        /// </summary>
        /// <param name="screen">Название экрана. Регистр не имеет значения.</param>
        /// <since>03.08.2017</since>
		public void LogScreen(String screen) {}

        /// <summary>
        /// Отправка данных об действии.
        /// </summary>
        /// <param name="category">Категория действия. Регистр не имеет значения.</param>
        /// <param name="name">Имя действия. Регистр не имеет значения.</param>
        /// <since>03.08.2017</since>
		public void LogEvent(String category, String name) {}

        /// <summary>
        /// Отправка данных об действии.
        /// </summary>
        /// <param name="category">Категория действия. Регистр не имеет значения.</param>
        /// <param name="name">Имя действия. Регистр не имеет значения.</param>
        /// <param name="label">Лейбл. Регистр не имеет значения.</param>
        /// <since>03.08.2017</since>
		public void LogEvent(String category, String name, String label) {}

        /// <summary>
        /// Отправка данных об действии.
        /// </summary>
        /// <param name="category">Категория действия. Регистр не имеет значения.</param>
        /// <param name="name">Имя действия. Регистр не имеет значения.</param>
        /// <param name="label">Лейбл. Регистр не имеет значения.</param>
        /// <param name="value">Значение.</param>
        /// <since>03.08.2017</since>
		public void LogEvent(String category, String name, String label, Int32 value) {}

        /// <summary>
        /// Отправка информации о таймингах в Google Analytics.
        /// </summary>
        /// <param name="time">Время.</param>
        /// <param name="category">Категория. Регистр также имеет значение.</param>
        /// <param name="variable">Название переменной. Регистр также имеет значение.</param>
        /// <param name="label">Лейбл. Регистр также имеет значение.</param>
        /// <since>03.08.2017</since>
		public void LogTiming(TimeSpan time, String category, String variable, String label) {}

        /// <summary>
        /// Отправка данных об ошибке.
        /// </summary>
        /// <param name="message">
        /// Сообщение описывающее ошибку. Максимальная длина 500 символов, если 
        /// длина превышена, отправляется только 500 первых символов.
        /// </param>
        /// <since>03.08.2017</since>
		public void LogError(String message) {}

        /// <summary>
        /// Отправка данных об ошибке.
        /// </summary>
        /// <param name="ex">Ошибка.</param>
        /// <since>03.08.2017</since>
		public void LogException(Exception ex) {}

        /// <summary>
        /// Задает значение переменной.
        /// </summary>
        /// <param name="index">Индекс переменной. Должин быть от 1 до 20 включительно, в
        /// противном случае, когджа будет отправлено будет выброшения исключение.</param>
        /// <param name="value">Значение переменной.</param>
        /// <since>03.08.2017</since>
		public void SetVariable(int index, string value) {}

        /// <summary>
        /// Отправка данных об транзакции.
        /// </summary>
        /// <param name="payment">Платеж.</param>
        /// <param name="productType">Идентификатор продукта.</param>
        /// <param name="cost">Стоимость продукта.</param>
        /// <since>03.08.2017</since>
        public void SendTransaction(IPayment<PaymentExtra> payment, string productType, double cost) {}

        #endregion
    }
}
