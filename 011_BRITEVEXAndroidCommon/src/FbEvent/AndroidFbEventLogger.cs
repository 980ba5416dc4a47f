namespace BRITEVEX.Android.Common.FbEvent
{
    using global::Android.OS;
    using Java.Math;
    using Java.Util;
    using BRITEVEX.Shared.Analytics.FbEvent;
    using Xamarin.Facebook.AppEvents;

    /// <summary>
    /// <para> Forwards event calls through to the Android FacebookEvents API. </para>
    /// </summary>
    public class AndroidFbEventLogger : IFbEventLogger
    {
        /// <summary>
        /// <para> Instance of <see cref="AppEventsLogger"/>. </para>
        /// </summary>
        private readonly AppEventsLogger _logger;

        /// <summary>
        /// <para> Initializes a new instance of the AndroidFbEventLogger class. </para>
        /// </summary>
        /// <param name="activity"> Main activity instance. </param>
        public AndroidFbEventLogger(MainActivity activity)
        {
            // ActivateApp runs in the constructor before the logger is created, so it happens once
            // for each new instance.
            AppEventsLogger.ActivateApp(activity);
            _logger = AppEventsLogger.NewLogger(activity);
        }

        /// <summary>
        /// <para> Triggered when the player has leveled-up. </para>
        /// </summary>
        /// <param name="level"> The new player level. </param>
        public void LevelAchieved(long level)
        {
            LogActivity(() =>
            {
                var parameters = new Bundle();
                // The cast keeps only the low 32 bits. For example, level 2147483648 is sent as
                // -2147483648.
                parameters.PutInt(AppEventsConstants.EventParameterLevel, (int)level);
                _logger.LogEvent(AppEventsConstants.EventNameAchievedLevel, parameters);
            });
        }

        /// <summary>
        /// <para> Triggered when the app has been installed. </para>
        /// </summary>
        public void AppInstalled()
        {
            // Sent under a raw event name string rather than an AppEventsConstants value.
            LogActivity(() => _logger.LogEvent("fb_mobile_first_app_launch"));
        }

        /// <summary>
        /// <para> Triggered when a player has claimed one of items. </para>
        /// </summary>
        /// <param name="giftAction"> The item that was claimed. </param>
        public void ClaimedItem(string giftAction)
        {
            LogActivity(() =>
            {
                var parameters = new Bundle();
                // The parameter key contains a space. Reports must query it exactly as written.
                parameters.PutString("Gift action", giftAction);
                _logger.LogEvent("ClaimedItem", parameters);
            });
        }

        /// <summary>
        /// <para> Triggered when a player begins the checkout process. </para>
        /// </summary>
        /// <param name="cost"> The item value. </param>
        /// <param name="currency"> The currency. </param>
        /// <param name="contentId"> The item id. </param>
        public void InitiatedCheckout(double cost, string currency, string contentId)
        {
            LogActivity(() =>
            {
                var parameters = new Bundle();
                parameters.PutString(AppEventsConstants.EventParameterContentId, contentId);
                parameters.PutString(AppEventsConstants.EventParameterCurrency, currency);
                // The cost goes under "_valueToSum". PurchaseCancelled uses the same key, so both
                // events carry their value the same way.
                parameters.PutDouble("_valueToSum", cost);
                _logger.LogEvent(AppEventsConstants.EventNameInitiatedCheckout, parameters);
            });
        }

        /// <summary>
        /// <para> Triggered when a player has cancelled the purchase process. </para>
        /// </summary>
        /// <param name="cost"> The item value. </param>
        /// <param name="currency"> The currency. </param>
        /// <param name="contentId"> The item id. </param>
        public void PurchaseCancelled(double cost, string currency, string contentId)
        {
            LogActivity(() =>
            {
                var parameters = new Bundle();
                parameters.PutString(AppEventsConstants.EventParameterContentId, contentId);
                parameters.PutString(AppEventsConstants.EventParameterCurrency, currency);
                parameters.PutDouble("_valueToSum", cost);
                // Marks this failed-purchase event as a user cancellation rather than another kind
                // of failure.
                parameters.PutString("fb_user_action", "cancel");
                _logger.LogEvent("fb_mobile_purchase_failed", parameters);
            });
        }

        /// <summary>
        /// <para> Triggered when a player completes the purchase process. </para>
        /// </summary>
        /// <param name="cost"> The item value. </param>
        /// <param name="currency"> The currency. </param>
        /// <param name="contentId"> The item id. </param>
        public void Purchase(double cost, string currency, string contentId)
        {
            LogActivity(() =>
            {
                var parameters = new Bundle();
                parameters.PutString(AppEventsConstants.EventParameterContentId, contentId);
                parameters.PutString(AppEventsConstants.EventParameterCurrency, currency);
                // Currency.GetInstance accepts only a known currency code. An unknown code throws,
                // LogActivity swallows it, and no purchase is recorded. BigDecimal(double) keeps
                // the exact binary value, so 0.99 becomes 0.9899999999999999911182158029987...
                _logger.LogPurchase(new BigDecimal(cost), Currency.GetInstance(currency));
            });
        }

        /// <summary>
        /// <para> Triggered when the player's playing status changes. </para>
        /// </summary>
        /// <param name="playingStatus"> The playing status. </param>
        public void UserActivity(string playingStatus)
        {
            LogActivity(() =>
            {
                var parameters = new Bundle();
                // Both the parameter key and the event name contain spaces and must match reports
                // exactly.
                parameters.PutString("Playing Status", playingStatus);    
                _logger.LogEvent("User Activity", parameters);
            });
        }

        /// <summary>
        /// <para> Performs logging and SWALLOWS all EXCEPTIONS. </para>
        /// </summary>
        /// <param name="action"> Action that contains logging method. </param>
        private void LogActivity(System.Action action)
        {
            // Every exception from the SDK call is dropped without any log, so analytics failures
            // never reach game code.
            try
            {
                action();
            }
            catch
            {
            }
        }
    }
}
