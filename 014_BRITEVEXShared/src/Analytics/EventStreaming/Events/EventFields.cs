/*
 * Holds the event stream's field-name strings as constants. The initializer passes them to
 * SetVariable to register global and session fields, and the event classes declare public fields
 * whose names match many of these values, such as machine_id or spins_selected. Because they are
 * const, each value is copied into every referencing assembly at compile time, so changing one
 * only takes effect once those callers are rebuilt.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public class EventFields
    {
        public const string Action = "action";
        public const string ActionData = "action_data";
        public const string ApiErrorReason = "api_error_reason";
        public const string ApplicationState = "application_state";
        public const string BuyActionSource = "buy_action_source";
        public const string BuyButtonUrl = "buy_button_url";
        public const string CaughtBy = "caught_by";
        public const string ChosenOptionNumber = "chosen_option_number";
        /// <summary>
        /// Set from the static RuntimeGuid in EventStreamingInitializer, so one value groups all
        /// events of one process.
        /// </summary>
        public const string ClientRuntimeGuid = "client_runtime_guid";
        public const string ClientTimestamp = "client_timestamp";
        public const string ClientType = "client_type";
        public const string ClientUid = "client_uid";
        public const string Cost = "cost";
        /// <summary>
        /// Registered with the TranFunnelId.Create method, while TranFunnelId further down is
        /// registered with TranFunnelId.Get.
        /// </summary>
        public const string CreateTranFunnelId = "create_tran_funnel_id";
        public const string Device = "device";
        public const string Duration = "duration";
        public const string EnableCrossOut = "enable_cross_out";
        /// <summary>
        /// The initializer always sends "PROD" for environment; environment_id and game_type_id
        /// come from dynamic config or fall back to 18 and 10.
        /// </summary>
        public const string Environment = "environment";
        public const string EnvironmentId = "environment_id";
        public const string GameTypeId = "game_type_id";
        public const string Error = "error";
        public const string ErrorCode = "error_code";
        public const string ErrorDescription = "error_description";
        public const string ErrorMessage = "error_message";
        public const string EventGroup = "event_group";
        public const string EventSubGroup = "event_sub_group";
        public const string EventTs = "event_ts";
        public const string EventType = "event_type";
        public const string Facility = "facility";
        public const string GraphApi = "graph_api";
        public const string HasFbApp = "has_fb_app";
        public const string Host = "host";
        public const string ImageUrl = "image_url";
        public const string InAppId = "in_app_id";
        public const string IsEnableCrossOut = "is_enable_cross_out";
        public const string IsResumed = "is_resumed";
        public const string Level = "level";
        /// <summary>
        /// InitGameSession sets this from the session's LoginMode text, alongside sn_type_id, which
        /// maps a Facebook login to one id and every other mode to another.
        /// </summary>
        public const string LoginMode = "login_mode";
        public const string Message = "message";
        public const string MobileProductName = "mobile_product_name";
        public const string OrigTranId = "orig_tran_id";
        public const string OptionCost = "option_cost";
        public const string OptionQuantity = "option_quantity";
        public const string OptionSkuId = "option_sku_id";
        /// <summary>
        /// Receives the OS name and version joined by a space; os_version is a separate key that
        /// the initializer does not set.
        /// </summary>
        public const string Os = "os";
        public const string OsVersion = "os_version";
        public const string PageId = "page_id";
        public const string Payment = "payment";
        public const string PaymentError = "payment_error";
        public const string PaymentPageType = "payment_page_type";
        public const string PaymentType = "payment_type";
        public const string Permissions = "permissions";
        public const string PermissionsDeclined = "permissions_declined";
        public const string PermissionsSet = "permissions_set";
        public const string PlatformId = "platform_id";
        public const string Popup = "popup";
        public const string PurchaseError = "purchase_error";
        public const string Quantity = "quantity";
        public const string RateUsCoins = "rate_us_coins";
        /// <summary>
        /// Holds the network connection info as text, read again each time its delegate runs.
        /// </summary>
        public const string Reach = "reach";
        public const string Reason = "reason";
        public const string Request = "request";
        public const string RequestUrl = "request_url";
        /// <summary>
        /// These two keys are camelCase, unlike most others, and match the errorId and
        /// requestEndpoint fields of ReconnectionEvent.
        /// </summary>
        public const string Requestendpoint = "requestEndpoint";
        public const string Errorid = "errorId";
        public const string Response = "response";
        public const string ResponseCode = "response_code";
        public const string ServerCode = "server_code";
        public const string SessionId = "session_id";
        public const string SkuId = "sku_id";
        public const string SnTypeId = "sn_type_id";
        public const string Sound = "sound";
        public const string Source = "source";
        public const string Stack = "stack";
        /// <summary>
        /// tier_id carries the loyalty status as a number, while user_status and user_tier both
        /// carry the same status name.
        /// </summary>
        public const string TierId = "tier_id";
        public const string Timestamp = "timestamp";
        public const string TranFunnelId = "tran_funnel_id";
        public const string OrigTransactionCoins = "orig_transaction_coins";
        public const string TransactionId = "transaction_id";
        public const string TransactionStatus = "transaction_status";
        public const string TransactionTicket = "transaction_ticket";
        public const string Type = "type";
        public const string TypeId = "type_id";
        public const string UserAction = "user_action";
        /// <summary>
        /// user_balance, user_level and user_xp report "-1" until the session has user info.
        /// </summary>
        public const string UserBalance = "user_balance";
        public const string UserId = "user_id";
        public const string UserLevel = "user_level";
        public const string UserSnId = "user_sn_id";
        public const string UserStarsSelection = "user_stars_selection";
        public const string UserStatus = "user_status";
        public const string UserTier = "user_tier";
        public const string UserXp = "user_xp";
        public const string VerifyStatus = "verify_status";
        public const string Version = "version";
        public const string WinTotalCoinsAmount = "win_total_coins_amount";
        public const string TriggeredPopupsTypeId = "triggered_popups_type_id";
        public const string TriggeredPopupsActionId = "triggered_popups_action_id";
        /// <summary>
        /// The uppercase IMPRESSION segment is part of the key as sent; changing its case would
        /// produce a different key.
        /// </summary>
        public const string TriggeredPopupsImpressionId = "triggered_popups_IMPRESSION_id";
        public const string MachineLoadTime = "machine_load_time";
        public const string MachineId = "machine_id";
        public const string MachineName = "machine_name";
        public const string Exception = "exception";
        public const string MgapId = "mgap_id";
        public const string MgapCost = "mgap_cost";
        public const string UserGroup = "user_group";
		public const string PoId = "po_id";
		/// <summary>
		/// The spin and machine keys from here on match field names in the machine lifecycle
		/// events, e.g. spins_finish_reason in AutoSpinEndedEvent.
		/// </summary>
		public const string SpinNumber = "spin_number";
		public const string SpinDuration = "spin_duration";
		public const string TimeInMachine = "time_in_machine";
		public const string WinningMultiplier = "winning_multiplier";
		public const string SpinsPerMinute = "spins_per_minute";
		public const string RequestPost = "request_post";
		public const string TotalSpins = "total_spins";
		public const string TotalAutospins = "total_autospins";
		public const string SpinsDone = "spins_done";
		public const string SpinsSelected = "spins_selected";
		public const string SpinsFinishReason = "spins_finish_reason";
		/// <summary>
		/// Matches the is_quick_buy_payment field of PaymentPageUserActionEvent.
		/// </summary>
		public const string IsQuickBuyPayment = "is_quick_buy_payment";
    }

}
