/*
 * Defines the purchase-flow analytics events: monetization dialog impressions and actions, buy
 * actions, provider dialog actions, transaction creation, and payment page impressions and
 * actions. Each class hands a fixed event name to EventBase and stores every argument through
 * ToString in public snake_case fields, so null arguments throw NullReferenceException.
 * UserBuyActionEvent is the only one that derives its values: it maps a payment transaction source
 * to a buy action source and reads the current application state.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
	/// <summary>
	///  Monitezation dialog impression success event.
	/// </summary>
	public class MonitezationDialogImpressionSuccessEvent : EventBase 
	{
		public string image_url;
		public string sku_id;
		public string cost;

		public MonitezationDialogImpressionSuccessEvent(object imageUrl, object skuId, object cost)
			: base("MONITEZATION_DIALOG_IMPRESSION_SUCCESS") 
		{
			image_url = imageUrl.ToString();
			sku_id = skuId.ToString();
			this.cost = cost.ToString();
		}

		/// <summary>
		/// The cost becomes text with the current culture, e.g. 4.99 may become "4.99" or "4,99";
		/// the three strings then bind to the object constructor, since a string cannot convert to
		/// double.
		/// </summary>
		public MonitezationDialogImpressionSuccessEvent(string imageUrl, string skuId, double cost)
			: this(imageUrl, skuId, cost.ToString())
		{
		}
	}

	/// <summary>
	///  Monitezation dialog impression fail event.
	/// </summary>
	public class MonitezationDialogImpressionFailEvent : EventBase 
	{
		public string image_url;
		public string sku_id;
		public string cost;

		public MonitezationDialogImpressionFailEvent(object imageUrl, object skuId, object cost)
			: base("MONITEZATION_DIALOG_IMPRESSION_FAIL") 
		{
			image_url = imageUrl.ToString();
			sku_id = skuId.ToString();
			this.cost = cost.ToString();
		}

		/// <summary>
		/// Same conversion as the success event, so both report a given cost in the same format.
		/// </summary>
		public MonitezationDialogImpressionFailEvent(string imageUrl, string skuId, double cost)
			: this(imageUrl, skuId, cost.ToString())
		{
		}
	}

	/// <summary>
	///  Monitezation dialog user action event.
	/// </summary>
	public class MonitezationDialogUserActionEvent : EventBase
	{
		public string user_action;
		public string image_url;
		public string sku_id;
		public string cost;

		public MonitezationDialogUserActionEvent(object userAction, object imageUrl, object skuId, object cost)
			: base("MONITEZATION_DIALOG_USER_ACTION") 
		{
			user_action = userAction.ToString();
			image_url = imageUrl.ToString();
			sku_id = skuId.ToString();
			this.cost = cost.ToString();
		}

        /// <summary>
        /// Protected, so only derived classes can pass a numeric action and a double cost; action 1
        /// becomes "1".
        /// </summary>
        protected MonitezationDialogUserActionEvent(int userAction, string imageUrl, string skuId, double cost)
            : this(userAction.ToString(), imageUrl, skuId, cost.ToString())
        {
        }

	}

    /// <summary>
    /// User buy action event
    /// </summary>
    public class UserBuyActionEvent : EventBase
    {
        public string buy_action_source;
        public string application_state;

        public UserBuyActionEvent(object buyActionSource, object applicationState)
            : base("USER_BUY_ACTION")
        {
            buy_action_source = buyActionSource.ToString();
            application_state = applicationState.ToString();
        }

        /// <summary>
        /// The source is mapped by Convert and cast to int, so buy_action_source holds the enum's
        /// numeric value rather than its name; application_state is whatever ApplicationStateHolder
        /// holds at construction.
        /// </summary>
        public UserBuyActionEvent(Payments.Model.TransactionSourceType source)
            : this((int) Convert(source), ApplicationStateHolder.ApplicationState)
        {
        }

        /// <summary>
        /// Several sources share a result: BuyCoinsButton and HourlyBonus give Client, the two
        /// not-enough dialogs give OutOfMoney, and both mini-game sources give LuckySpin. A source
        /// without a case, including enum values added later, falls to Unknown, so a new source
        /// needs its own case here to be reported distinctly.
        /// </summary>
        static BuyActionSource Convert(Payments.Model.TransactionSourceType transactionSourceType)
        {
        	switch (transactionSourceType)
        	{
        		case Payments.Model.TransactionSourceType.BuyCoinsButton:
                case Payments.Model.TransactionSourceType.HourlyBonus:
        			return BuyActionSource.Client;
                case Payments.Model.TransactionSourceType.NotEnoughCoinsDialog:
                case Payments.Model.TransactionSourceType.NotEnoughMoneyDialog:
        			return BuyActionSource.OutOfMoney;
                case Payments.Model.TransactionSourceType.ReplayBonusDialog:
        			return BuyActionSource.ReplayBonus;
                case Payments.Model.TransactionSourceType.BuyMachineUnlockDialog:
        			return BuyActionSource.UnlockMachine;
                case Payments.Model.TransactionSourceType.GoldenSpinMegaBonus:
        			return BuyActionSource.GoldSpin;
                case Payments.Model.TransactionSourceType.RespinMegaBonusDialog:
        			return BuyActionSource.ReMegaSpin;
                case Payments.Model.TransactionSourceType.PersonalizedOffer:
        			return BuyActionSource.PoDialog;
                case Payments.Model.TransactionSourceType.InApp:
        			return BuyActionSource.InApp;
                case Payments.Model.TransactionSourceType.PiggyBankDialog:
        			return BuyActionSource.PiggyBank;
                case Payments.Model.TransactionSourceType.LobbyBanner:
        			return BuyActionSource.MobileBanner;
                case Payments.Model.TransactionSourceType.MiniGameAfterPurchase:
                case Payments.Model.TransactionSourceType.MiniGameAfterPurchaseIntro:
        			return BuyActionSource.LuckySpin;
                case Payments.Model.TransactionSourceType.CollectAll:
                    return BuyActionSource.CollectAll;
				default:
        			return BuyActionSource.Unknown;
        	}
        }
    }

    /// <summary>
    /// Provider buy dialog user action event.
    /// </summary>
    public class ProviderBuyDialogUserActionEvent : EventBase 
	{
		public string user_action;

		public ProviderBuyDialogUserActionEvent(object userAction)
			: base("PROVIDER_BUY_DIALOG_USER_ACTION") 
		{
			// The action is stored as its ToString text, e.g. an int 1 becomes "1".
			user_action = userAction.ToString();
		}
	}

	/// <summary>
	/// Payment transaction created event.
	/// </summary>
	public class TransactionCreatedEvent : EventBase 
	{
		public string transaction_ticket;

		public TransactionCreatedEvent(object transactionTicket)
			: base("TRANSACTION_CREATED") 
		{
			// Stored as text; a null ticket throws.
			transaction_ticket = transactionTicket.ToString();
		}
	}

	/// <summary>
	/// Payment page impression success event.
	/// </summary>
	public class PaymentPageImpressionSuccessEvent : EventBase 
	{
		public string image_url;
		public string buy_button_url;
		public string page_id;

		/// <summary>
		/// The success and fail impression events carry the same three fields and differ only in
		/// event name.
		/// </summary>
		public PaymentPageImpressionSuccessEvent(object imageUrl, object buyButtonUrl, object pageId)
			: base("PAYMENT_PAGE_IMPRESSION_SUCCESS") 
		{
			image_url = imageUrl.ToString();
			buy_button_url = buyButtonUrl.ToString();
			page_id = pageId.ToString();
		}
	}

	/// <summary>
	/// Payment page impression fail event.
	/// </summary>
	public class PaymentPageImpressionFailEvent : EventBase 
	{
		public string image_url;
		public string buy_button_url;
		public string page_id;

		public PaymentPageImpressionFailEvent(object imageUrl, object buyButtonUrl, object pageId)
			: base("PAYMENT_PAGE_IMPRESSION_FAIL") 
		{
			image_url = imageUrl.ToString();
			buy_button_url = buyButtonUrl.ToString();
			page_id = pageId.ToString();
		}
	}

	/// <summary>
	/// Payment page user action event.
	/// </summary>
	public class PaymentPageUserActionEvent : EventBase 
	{
		/// <summary>
		/// Values of isQuickBuyPayment: the buy coins page is not a quick buy.
		/// </summary>
		public static class ActonTypes
		{
			/// <summary>
			/// Passed as an int, this becomes "0" once the constructor calls ToString.
			/// </summary>
			public const int UiBuyCoins = 0;
		}

		public string image_url;
		public string buy_button_url;
		public string user_action;
		public string option_cost;
		public string option_sku_id;
		public string chosen_option_number;
		public string option_quantity;
		public string is_quick_buy_payment;

		/// <summary>
		/// All eight values are stored as text; numeric costs and quantities keep their ToString
		/// formatting in the current culture, and any null argument throws.
		/// </summary>
		public PaymentPageUserActionEvent(object imageUrl, object buyButtonUrl, object userAction, object optionCost, object optionSkuId, object chosenOptionNumber, object optionQuantity, object isQuickBuyPayment)
			: base("PAYMENT_PAGE_USER_ACTION") 
		{
			image_url = imageUrl.ToString();
			buy_button_url = buyButtonUrl.ToString();
			user_action = userAction.ToString();
			option_cost = optionCost.ToString();
			option_sku_id = optionSkuId.ToString();
			chosen_option_number = chosenOptionNumber.ToString();
			option_quantity = optionQuantity.ToString();
			this.is_quick_buy_payment = isQuickBuyPayment.ToString();
		}
	}


}
