namespace BRITEVEX.Shared.Analytics {
    using System;

    using Communicator.Core;

    using InAppPurchases;

    using SF.Common;
    using SF.Common.EventStreaming;
    using SF.Common.Logging;

    using BRITEVEX.Shared.Analytics.EventStreaming;
    using BRITEVEX.Shared.Analytics.EventStreaming.Events;
    using BRITEVEX.Shared.Payments.Service;

    using XLog;

    using ESEventBase = BRITEVEX.Shared.Analytics.EventStreaming.EventBase;

    /// <summary>Список Analytics событий в игре. </summary>
    public class RenvatraAnalytics {
        #region Static Fields

        /// <summary>The renvatra analytics log.  </summary>
        private static readonly Logger Log = LogManager.Default.GetLogger("Renvatra Analytics");

        #endregion

        #region Constants

        /// <summary>  The level dimension id.  </summary>
        private const int LevelDimensionId = 4;

        /// <summary>  The login type id.  </summary>
        private const int LoginTypeId = 6;

        /// <summary>  The purchase source dimension id.  </summary>
        private const int PurchaseSourceDimensionId = 7;

        /// <summary>The is payer dimension id.  </summary>
        private const int IsPayerDimensionId = 8;

        #endregion

        #region Fields

        /// <summary>  The _game.  </summary>
        private readonly SlotsGame _game;

        /// <summary>  The _ga.  </summary>
        private readonly IGoogleAnalytics _ga;

        /// <summary>  The event streaming initializer.  </summary>
        private readonly IEventStreaming _eventStreaming;

        /// <summary>  The login mode dimension.  </summary>
        private LoginMode _loginModeDimension;

        /// <summary>  The level dimension.  </summary>
        private int _levelDimension;

        /// <summary>  The is paying.  </summary>
        private bool _isPaying;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Init analytics external tools.
        /// </summary>
        /// <param name="game">
        /// The game.
        /// </param>
        /// <param name="googleAnalytics">
        /// The google analytics.
        /// </param>
        /// <param name="eventStreaming">
        /// The event streaming.
        /// </param>
        /// <param name="eventStreamingInitializer">
        /// The event streaming initializer.
        /// </param>
        public RenvatraAnalytics(SlotsGame game, IGoogleAnalytics googleAnalytics, IEventStreaming eventStreaming, EventStreamingInitializer eventStreamingInitializer) {
            this._game = game;
            this._ga = googleAnalytics;
            this._eventStreaming = eventStreaming;

            // Event streaming is initialized inside the constructor, so it is set up before any
            // method of this instance can send an event.
            eventStreamingInitializer.Init();
        }

        #endregion

        #region Public Properties

        /// <summary> Login mode. </summary>
        public LoginMode LoginModeDimension {
            get {
                return this._loginModeDimension;
            }

            set {
                this._loginModeDimension = value;

                // Each setter stores the value and then pushes its ToString text as a custom
                // variable with a fixed index: login type 6, level 4, payer 8. For example, a
                // level of 12 is sent as "12". The documented valid range for the index is 1 to
                // 20.
                this._ga.SetVariable(LoginTypeId, value.ToString());
                Log.Trace("LoginModeDimension = " + value);
            }
        }

        /// <summary>  Lvl. </summary>
        public int LevelDimension {
            get {
                return this._levelDimension;
            }

            set {
                this._levelDimension = value;

                this._ga.SetVariable(LevelDimensionId, value.ToString());
                Log.Trace("LevelDimension = " + value);
            }
        }

        /// <summary>  The is paying.  </summary>
        public bool IsPaying {
            get {
                return this._isPaying;
            }
            set {
                this._isPaying = value;

                // bool.ToString gives "True" or "False", and that text is what gets sent.
                this._ga.SetVariable(IsPayerDimensionId, value.ToString());
                Log.Trace("IsPayerDimension = " + value);
            }
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The send level up event.
        /// </summary>
        /// <param name="newLevel">
        /// The new level.
        /// </param>
        public void SendLevelUpEvent(long newLevel) {
            // A failing client call is not rethrown. It is logged as a warning and reported to the
            // event stream as an error event. An exception thrown by that error report is not
            // caught here.
            try {
                this._ga.LogEvent("LevelUp", string.Format("level-{0}", newLevel));
                Log.Trace("Level = " + newLevel);
            }
            catch (Exception e) {
                // The log uses Message and falls back to the full ToString only when Message is
                // null. The stream event always carries the full ToString text.
                Log.Warn("Send SendLevelUpEvent event failed: {0}", e.Message ?? e.ToString());
                this._eventStreaming.SendEvent(new EsSendErrorEvent(e.ToString()));
            }
        }

        /// <summary>
        /// Submit screen view event.
        /// </summary>
        /// <param name="name">
        /// The ui name.
        /// </param>
        public void TrackUI(string name) {
            try {
                this._ga.LogScreen(name);
                Log.Trace("Screen = " + name);
            }
            catch (Exception e) {
                Log.Warn("Send TrackUI event failed: {0}", e.Message ?? e.ToString());
                this._eventStreaming.SendEvent(new EsSendErrorEvent(e.ToString()));
            }
        }

        public void LogEvent(string category, string name) {
            try {
                this._ga.LogEvent(category, name);
            }
            catch (Exception e) {
                Log.Warn("Send LogEvent event failed: {0}", e.Message ?? e.ToString());
                this._eventStreaming.SendEvent(new EsSendErrorEvent(e.ToString()));
            }
        }

        /// <summary>
        /// A gift event: the coupon's type and multiplier, the sender and the place it came from.
        /// </summary>
        public void TrackGift(string eventName, string couponType, string multiplier, string label, string senderId, string source) {
            LogEvent("Gifts", eventName, string.Join("|", couponType, multiplier, label, senderId, source));
        }

        /// <summary>
        /// A request the client made to the server, by its path.
        /// </summary>
        public void SrvReqResReq(string path) {
            LogEvent("Server", "Request", path);
        }

        /// <summary>
        /// Отслеживание событий.
        /// </summary>
        /// <param name="category">
        /// The слкв.
        /// </param>
        /// <param name="name">
        /// The имя.
        /// </param>
        /// <param name="label">
        /// Лейбл.
        /// </param>
        public void LogEvent(string category, string name, string label) {
            try {
                this._ga.LogEvent(category, name, label);
            }
            catch (Exception e) {
                Log.Warn("Send LogEvent event failed: {0}", e.Message ?? e.ToString());
                this._eventStreaming.SendEvent(new EsSendErrorEvent(e.ToString()));
            }
        }

        /// <summary>
        /// Log event with data value.
        /// </summary>
        /// <param name="category">
        /// The category.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="label">
        /// The label.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public void LogEvent(string category, string name, string label, int value) {
            try {
                this._ga.LogEvent(category, name, label, value);
            }
            catch (Exception e) {
                Log.Warn("Send LogEvent event failed: {0}", e.Message ?? e.ToString());
                this._eventStreaming.SendEvent(new EsSendErrorEvent(e.ToString()));
            }
        }

        /// <summary>
        /// The factory runs inside the try, so an exception while building the event is reported
        /// the same way as a send failure. A null result is logged as "(null)" and is still passed
        /// to SendEvent.
        /// </summary>
        public void LogEvent(Func<ESEventBase> factory) {
            try {
                var eventToSend = factory.Invoke();
                Log.Trace("Send ES event '{0}'", eventToSend != null ? eventToSend.GetType().FullName : "(null)");
                this._eventStreaming.SendEvent(eventToSend);
            }
            catch (Exception e) {
                Log.Warn("Send ES event failed: {0}", e.Message ?? e.ToString());
                this._eventStreaming.SendEvent(new EsSendErrorEvent(e.ToString()));
            }
        }

        /// <summary>
        /// Отслеживание тайминга событий.
        /// </summary>
        /// <param name="eventName">Имя события.</param>
        public void LogTiming(string eventName) {
            try {
                // Measures wall-clock time since the game was created. For example, creation at
                // 10:00:00 and a call at 10:00:07.5 give a span of 7.5 seconds.
                TimeSpan span = DateTime.Now - this._game.GameCreateTime;
                // Only the category varies; the variable and label are always the fixed strings
                // "@var@" and "@label@".
                this._ga.LogTiming(span, eventName, "@var@", "@label@");
                Log.Trace("Timing {0} = {1}", eventName, span);
            }
            catch (Exception e) {
                Log.Warn("Send LogTiming event failed: {0}", e.Message ?? e.ToString());
                this._eventStreaming.SendEvent(new EsSendErrorEvent(e.ToString()));
            }
        }

        /// <summary>
        /// Отслеживание тайминга событий.
        /// </summary>
        /// <param name="span">Время <see cref="TimeSpan"/> прошло между событием и текущем.</param>
        /// <param name="eventName">Имя события.</param>
        public void LogTiming(TimeSpan span, string eventName) {
            // Works like the overload above, except that the caller supplies the span instead of
            // it being measured from game creation.
            try {
                this._ga.LogTiming(span, eventName, "@var@", "@label@");
                Log.Trace("Timing {0} = {1}", eventName, span);
            }
            catch (Exception e) {
                Log.Warn("Send LogTiming event failed: {0}", e.Message ?? e.ToString());
                this._eventStreaming.SendEvent(new EsSendErrorEvent(e.ToString()));
            }
        }

        /// <summary>
        /// Отправка данных об транзакции.
        /// </summary>
        /// <param name="payment">Платеж.</param>
        /// <param name="productType">Идентификатор продукта.</param>
        /// <param name="cost">Стоимость продукта.</param>
        public void SendTransaction(IPayment<PaymentExtra> payment, string productType, double cost) {
            try {
                this._ga.SendTransaction(payment, productType, cost);
            }
            catch (Exception e) {
                Log.Warn("Send SendTransaction event failed: {0}", e.Message ?? e.ToString());
                this._eventStreaming.SendEvent(new EsSendErrorEvent(e.ToString()));
            }
        }
        #endregion
    }
}
