/*
 * Defines analytics event types, most of them EventBase subclasses that pass a constant upper-case
 * event name to the base constructor and copy their payload into public string fields. Most
 * constructors take payload values as object and store each one's ToString() text, so numbers,
 * enums and bools all become text; in those constructors a null argument throws
 * NullReferenceException before the event exists. A few types add convenience constructors that
 * unpack a UserOffer, or pass a leading action code such as "1" or "0", and then chain to the
 * general constructor. Later classes derive from earlier ones, so they keep the parent's event
 * name and change only the action, a timestamp or the inherited Percent.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events {
    // ReSharper disable All
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Evtero.Ext;
    using Evtero;
    
    
    // ReSharper restore All
    
    public class PoImpressionSuccessEvent : EventBase {
        
        /// <summary>
        /// When the UserOffer constructor is used, this holds offerCoinsCost.ToString(); otherwise
        /// it holds the text of whatever object the caller passed.
        /// </summary>
        public string cost;
        
        /// <summary>
        /// Filled from the offer's mobileProductID when built from a UserOffer.
        /// </summary>
        public string sku_id;
        
        /// <summary>
        /// Filled from offerCoinsAmount after a cast to long when built from a UserOffer, so it
        /// never shows a fractional part in that path.
        /// </summary>
        public string quantity;
        
        /// <summary>
        /// Through the UserOffer constructor this is bool.ToString(), so it reads "True" or
        /// "False", unlike the numeric enable_cross_out of PoImpressionUserActionEvent.
        /// </summary>
        public string is_enable_cross_out;
        public string po_id;
        public string image_url;

        /// <summary>
        /// General constructor: every argument goes through ToString(), so all six must be
        /// non-null; a null image URL or id throws NullReferenceException and no event is created.
        /// </summary>
        public PoImpressionSuccessEvent(object cost, object skuId, object quantity, object isEnableCrossOut, object poId, object imageUrl) : 
                base("PO_IMPRESSION_SUCCESS") {
            this.cost = cost.ToString();
            this.sku_id = skuId.ToString();
            this.quantity = quantity.ToString();
            this.is_enable_cross_out = isEnableCrossOut.ToString();
            this.po_id = poId.ToString();
            this.image_url = imageUrl.ToString();
        }
        
        /// <summary>
        /// Builds the event from a UserOffer and chains to the general constructor, which calls
        /// ToString() again on values that are already strings (a string returns its own text).
        /// offer must be non-null, and so must mobileProductID and imageUrl, because they reach
        /// ToString() as they are. If offerCoinsAmount has a fractional type, the cast to long
        /// truncates toward zero, so 2500.75 is recorded as "2500".
        /// </summary>
        public PoImpressionSuccessEvent(BRITEVEX.Shared.API.Model.PersonalOffers.UserOffer offer, bool isEnableCrossOut) : 
                this(
                    offer.offerCoinsCost.ToString(),
                    offer.mobileProductID,
                    ((long)offer.offerCoinsAmount).ToString(),
                    isEnableCrossOut.ToString(),
                    offer.offerId.ToString(),
                    offer.imageUrl) {
        }
    }
    
    /// <summary>
    /// Records the user's response to an offer built from the same UserOffer type, with option_
    /// field names and no cost field.
    /// </summary>
    public class PoImpressionUserActionEvent : EventBase {
        
        public string user_action;
        
        public string option_sku_id;
        
        public string option_quantity;
        
        /// <summary>
        /// The UserOffer constructor fills this with the CrossoutPo enum's underlying integer, so a
        /// member whose value is 1 gives "1"; renumbering that enum changes the recorded text.
        /// </summary>
        public string enable_cross_out;
        
        public string po_id;
        
        public string image_url;

        /// <summary>
        /// Accepts any objects and stores their ToString() text; the two subclasses further down
        /// pass user_action as "1" or "0", and any null argument throws NullReferenceException.
        /// </summary>
        public PoImpressionUserActionEvent(object userAction, object optionSkuId, object optionQuantity, object enableCrossOut, object poId, object imageUrl) : 
                base("PO_IMPRESSION_USER_ACTION") {
            this.user_action = userAction.ToString();
            this.option_sku_id = optionSkuId.ToString();
            this.option_quantity = optionQuantity.ToString();
            this.enable_cross_out = enableCrossOut.ToString();
            this.po_id = poId.ToString();
            this.image_url = imageUrl.ToString();
        }
        
        /// <summary>
        /// Takes the user action as a string plus a UserOffer. Quantity comes from offerCoinsAmount
        /// cast to long, and crossOut is cast to int first, so its number rather than its member
        /// name is stored. The two constructors differ in argument count, so a call with three
        /// arguments always reaches this one.
        /// </summary>
        public PoImpressionUserActionEvent(string userAction, BRITEVEX.Shared.API.Model.PersonalOffers.UserOffer offer, CrossoutPo crossOut) : 
                this(
                    userAction,
                    offer.mobileProductID,
                    ((long)offer.offerCoinsAmount).ToString(),
                    ((int)crossOut).ToString(),
                    offer.offerId.ToString(),
                    offer.imageUrl) {
        }
    }
    
    /// <summary>
    /// This class and TriggeredPopupActionCancelEvent carry the same two ids and differ only in the
    /// event name given to EventBase, so the name alone tells completion from cancellation.
    /// </summary>
    public class TriggeredPopupActionCompletedEvent : EventBase {
        
        public string triggered_popups_action_id;
        
        public string triggered_popups_type_id;

        /// <summary>
        /// Both ids are stored as text, so an int id 42 is stored as "42", and a null id throws
        /// NullReferenceException.
        /// </summary>
        public TriggeredPopupActionCompletedEvent(object triggeredPopupsActionId, object triggeredPopupsTypeId) : 
                base("TRIGGERED_POPUP_ACTION_COMPLETED") {
            this.triggered_popups_action_id = triggeredPopupsActionId.ToString();
            this.triggered_popups_type_id = triggeredPopupsTypeId.ToString();
        }
    }
    
    /// <summary>
    /// Has the same fields and constructor shape as TriggeredPopupActionCompletedEvent; only the
    /// CANCEL event name differs.
    /// </summary>
    public class TriggeredPopupActionCancelEvent : EventBase {
        
        public string triggered_popups_action_id;
        
        public string triggered_popups_type_id;

        public TriggeredPopupActionCancelEvent(object triggeredPopupsActionId, object triggeredPopupsTypeId) : 
                base("TRIGGERED_POPUP_ACTION_CANCEL") {
            this.triggered_popups_action_id = triggeredPopupsActionId.ToString();
            this.triggered_popups_type_id = triggeredPopupsTypeId.ToString();
        }
    }
    
    /// <summary>
    /// The impression events use the field triggered_popups_IMPRESSION_id, with an upper-case
    /// middle segment, where the action events use triggered_popups_action_id; any code that reads
    /// these public fields by name has to match that exact spelling.
    /// </summary>
    public class TriggeredPopupImpressionSuccessEvent : EventBase {
        
        public string triggered_popups_IMPRESSION_id;
        
        public string triggered_popups_type_id;

        /// <summary>
        /// Same conversion rule as the action events: both arguments go through ToString() and must
        /// be non-null.
        /// </summary>
        public TriggeredPopupImpressionSuccessEvent(object triggeredPopupsImpressionId, object triggeredPopupsTypeId) : 
                base("TRIGGERED_POPUP_IMPRESSION_SUCCESS") {
            this.triggered_popups_IMPRESSION_id = triggeredPopupsImpressionId.ToString();
            this.triggered_popups_type_id = triggeredPopupsTypeId.ToString();
        }
    }
    
    /// <summary>
    /// Same shape as the success impression event; the FAIL name alone marks the outcome.
    /// </summary>
    public class TriggeredPopupImpressionFailEvent : EventBase {
        
        public string triggered_popups_IMPRESSION_id;
        
        public string triggered_popups_type_id;

        public TriggeredPopupImpressionFailEvent(object triggeredPopupsImpressionId, object triggeredPopupsTypeId) : 
                base("TRIGGERED_POPUP_IMPRESSION_FAIL") {
            this.triggered_popups_IMPRESSION_id = triggeredPopupsImpressionId.ToString();
            this.triggered_popups_type_id = triggeredPopupsTypeId.ToString();
        }
    }
    
    /// <summary>
    /// The Trs widget and status-up classes have no fields, so an instance holds nothing beyond
    /// what EventBase sets from its name.
    /// </summary>
    public class TrsWidgetLoadEvent : EventBase {

        public TrsWidgetLoadEvent() : 
                base("TRS_WIDGET_LOAD") {
        }
    }
    
    /// <summary>
    /// Load, success and fail are separate types rather than one type with a status field, so each
    /// outcome is told apart by its name alone.
    /// </summary>
    public class TrsWidgetLoadSuccessEvent : EventBase {

        public TrsWidgetLoadSuccessEvent() : 
                base("TRS_WIDGET_LOAD_SUCCESS") {
        }
    }
    
    public class TrsWidgetLoadFailEvent : EventBase {

        public TrsWidgetLoadFailEvent() : 
                base("TRS_WIDGET_LOAD_FAIL") {
        }
    }
    
    /// <summary>
    /// The three status-up events likewise split required, showing and closed into separate names
    /// with no payload.
    /// </summary>
    public class TrsStatusUpRequiredEvent : EventBase {

        public TrsStatusUpRequiredEvent() : 
                base("TRS_STATUS_UP_REQUIRED") {
        }
    }
    
    public class TrsStatusUpShowingEvent : EventBase {

        public TrsStatusUpShowingEvent() : 
                base("TRS_STATUS_UP_SHOWING") {
        }
    }
    
    public class TrsStatusUpClosedEvent : EventBase {

        public TrsStatusUpClosedEvent() : 
                base("TRS_STATUS_UP_CLOSED") {
        }
    }
    
    /// <summary>
    /// exception is stored through ToString(). If an Exception object is passed, that text includes
    /// its type, message and stack trace, so the field can be long.
    /// </summary>
    public class EsSendErrorEvent : EventBase {
        
        /// <summary>
        /// Holds text, not the exception object, so nothing further can be read from it after
        /// construction.
        /// </summary>
        public string exception;

        public EsSendErrorEvent(object exception) : 
                base("ES_SEND_ERROR") {
            this.exception = exception.ToString();
        }
    }
    
    /// <summary>
    /// Captures a failed API call as seven text fields: request URL and POST body, response body
    /// and code, a reason, the host and a server code.
    /// </summary>
    public class ApiServerErrorsEvent : EventBase {
        
        public string request_url;
        
        public string request_post;
        
        public string response;
        
        public string response_code;
        
        public string api_error_reason;
        
        public string host;
        
        public string server_code;

        /// <summary>
        /// All seven arguments must be non-null. A request with no body must be passed as an empty
        /// string or another non-null value, because a null one makes ToString() throw before the
        /// event is created.
        /// </summary>
        public ApiServerErrorsEvent(object requestUrl, object requestPost, object response, object responseCode, object apiErrorReason, object host, object serverCode) : 
                base("API_SERVER_ERRORS") {
            this.request_url = requestUrl.ToString();
            this.request_post = requestPost.ToString();
            this.response = response.ToString();
            this.response_code = responseCode.ToString();
            this.api_error_reason = apiErrorReason.ToString();
            this.host = host.ToString();
            this.server_code = serverCode.ToString();
        }
    }
    
    /// <summary>
    /// LoadingEvent is the base of the loading-step classes further down, through LoadingEventBase,
    /// so every one of them carries the name LOADING and is told apart only by action.
    /// </summary>
    public class LoadingEvent : EventBase {
        
        public string action;

        public LoadingEvent(object action) : 
                base("LOADING") {
            this.action = action.ToString();
        }
    }
    
    /// <summary>
    /// Pairs with LoadingFinishedEvent by action: this one stores when the step began, the other
    /// how long it took, each as the text of whatever value the caller passes.
    /// </summary>
    public class LoadingStartedEvent : EventBase {
        
        public string action;
        
        /// <summary>
        /// The timestamp is stored as text in whatever format the argument's ToString() gives;
        /// nothing here converts it to a common unit.
        /// </summary>
        public string timestamp;

        public LoadingStartedEvent(object action, object timestamp) : 
                base("LOADING_STARTED") {
            this.action = action.ToString();
            this.timestamp = timestamp.ToString();
        }
    }
    
    public class LoadingFinishedEvent : EventBase {
        
        public string action;
        
        /// <summary>
        /// duration is also raw ToString() text, so the unit depends on the caller; for example,
        /// 1500 and a TimeSpan of 1.5 seconds would produce different strings.
        /// </summary>
        public string duration;

        public LoadingFinishedEvent(object action, object duration) : 
                base("LOADING_FINISHED") {
            this.action = action.ToString();
            this.duration = duration.ToString();
        }
    }
    
    /// <summary>
    /// Unlike the started and finished events, this one records only an error and no action.
    /// </summary>
    public class LoadingInterruptedEvent : EventBase {
        
        public string error;

        public LoadingInterruptedEvent(object error) : 
                base("LOADING_INTERRUPTED") {
            this.error = error.ToString();
        }
    }
    
    /// <summary>
    /// Payload-free event named LOBBY_LOADED.
    /// </summary>
    public class LobbyLoadedEvent : EventBase {

        public LobbyLoadedEvent() : 
                base("LOBBY_LOADED") {
        }
    }
    
    /// <summary>
    /// is_resumed holds whatever text the argument gives, so a bool yields "True" or "False".
    /// </summary>
    public class ApplicationResumedEvent : EventBase {
        
        public string is_resumed;

        public ApplicationResumedEvent(object isResumed) : 
                base("APPLICATION_RESUMED") {
            this.is_resumed = isResumed.ToString();
        }
    }
    
    /// <summary>
    /// The lobby and gifts click events carry no fields; each click is identified by its name
    /// string.
    /// </summary>
    public class LobbyBuyCoinsClickEvent : EventBase {

        public LobbyBuyCoinsClickEvent() : 
                base("LOBBY_BUY_COINS_CLICK") {
        }
    }
    
    public class LobbyGiftsButtonClickEvent : EventBase {

        public LobbyGiftsButtonClickEvent() : 
                base("LOBBY_GIFTS_BUTTON_CLICK") {
        }
    }
    
    /// <summary>
    /// The event name literal, not the class name, is what identifies the event, so changing the
    /// literal produces a different event.
    /// </summary>
    public class LobbyExperinceLevelClickEvent : EventBase {

        public LobbyExperinceLevelClickEvent() : 
                base("LOBBY_EXPERINCE_LEVEL_CLICK") {
        }
    }
    
    public class GiftsCollectTabClickEvent : EventBase {

        public GiftsCollectTabClickEvent() : 
                base("GIFTS_COLLECT_TAB_CLICK") {
        }
    }
    
    public class GiftsSendTabClickEvent : EventBase {

        public GiftsSendTabClickEvent() : 
                base("GIFTS_SEND_TAB_CLICK") {
        }
    }
    
    /// <summary>
    /// The SlotoClassicRoom classes up to SlotoClassicRoomSharedEvent carry no fields; each stage
    /// (clicked, welcome, start, unlock messages, shared) is a separate event name.
    /// </summary>
    public class SlotoClassicRoomClickedEvent : EventBase {

        public SlotoClassicRoomClickedEvent() : 
                base("SLOTO_CLASSIC_ROOM_CLICKED") {
        }
    }
    
    public class SlotoClassicRoomWelcomeEvent : EventBase {

        public SlotoClassicRoomWelcomeEvent() : 
                base("SLOTO_CLASSIC_ROOM_WELCOME") {
        }
    }
    
    public class SlotoClassicRoomStartEvent : EventBase {

        public SlotoClassicRoomStartEvent() : 
                base("SLOTO_CLASSIC_ROOM_START") {
        }
    }
    
    public class SlotoClassicRoomDidntUnlockEvent : EventBase {

        public SlotoClassicRoomDidntUnlockEvent() : 
                base("SLOTO_CLASSIC_ROOM_DIDNT_UNLOCK") {
        }
    }
    
    public class SlotoClassicRoom3UnlockMsgEvent : EventBase {

        public SlotoClassicRoom3UnlockMsgEvent() : 
                base("SLOTO_CLASSIC_ROOM_3_UNLOCK_MSG") {
        }
    }
    
    public class SlotoClassicRoomUnlockingMsgEvent : EventBase {

        public SlotoClassicRoomUnlockingMsgEvent() : 
                base("SLOTO_CLASSIC_ROOM_UNLOCKING_MSG") {
        }
    }
    
    public class SlotoClassicRoomSharedEvent : EventBase {

        public SlotoClassicRoomSharedEvent() : 
                base("SLOTO_CLASSIC_ROOM_SHARED") {
        }
    }
    
    /// <summary>
    /// The only SlotoClassicRoom event with a payload: the machine's id and name as text, both
    /// required to be non-null.
    /// </summary>
    public class SlotoClassicRoomMachinePlayEvent : EventBase {
        
        public string machine_id;
        
        public string machine_name;

        public SlotoClassicRoomMachinePlayEvent(object machineId, object machineName) : 
                base("SLOTO_CLASSIC_ROOM_MACHINE_PLAY") {
            this.machine_id = machineId.ToString();
            this.machine_name = machineName.ToString();
        }
    }
    
    /// <summary>
    /// type_id arrives as an int when this is built through PreLoginFbDialogBase at the end of this
    /// file, which casts its FbDialogTypes value before calling this constructor.
    /// </summary>
    public class PreloginFbDialogEvent : EventBase {
        
        public string type_id;
        
        public string action;

        public PreloginFbDialogEvent(object typeId, object action) : 
                base("PRELOGIN_FB_DIALOG") {
            this.type_id = typeId.ToString();
            this.action = action.ToString();
        }
    }
    
    /// <summary>
    /// Both fields come from ToString(). An enum passed as paymentPageType is stored by its member
    /// name; PreLoginFbDialogBase shows the cast-to-int pattern for when a number is wanted.
    /// </summary>
    public class GetPaymentPageFailedEvent : EventBase {
        
        public string payment_page_type;
        
        public string reason;

        public GetPaymentPageFailedEvent(object paymentPageType, object reason) : 
                base("GET_PAYMENT_PAGE_FAILED") {
            this.payment_page_type = paymentPageType.ToString();
            this.reason = reason.ToString();
        }
    }
    
    /// <summary>
    /// The field sets grow across the payment classes: three basic fields, then transaction_id,
    /// then payment_error and purchase_error, then verify_status, transaction_status and payment,
    /// while the recovery events keep transaction_status without the errors.
    /// </summary>
    public class CreateTransactionFailedEvent : EventBase {
        
        public string payment_type;
        
        public string mobile_product_name;
        
        public string cost;
        
        public string reason;

        /// <summary>
        /// cost is stored through ToString(). A double therefore uses the current culture's
        /// formatting, so 4.99 is written as "4,99" on a machine whose culture uses a decimal
        /// comma.
        /// </summary>
        public CreateTransactionFailedEvent(object paymentType, object mobileProductName, object cost, object reason) : 
                base("CREATE_TRANSACTION_FAILED") {
            this.payment_type = paymentType.ToString();
            this.mobile_product_name = mobileProductName.ToString();
            this.cost = cost.ToString();
            this.reason = reason.ToString();
        }
    }
    
    /// <summary>
    /// PaymentDisabledEvent and PaymentRestrictedEvent have the same fields as PaymentStartedEvent;
    /// only the name separates a blocked payment from one that began.
    /// </summary>
    public class PaymentDisabledEvent : EventBase {
        
        public string payment_type;
        
        public string mobile_product_name;
        
        public string cost;

        public PaymentDisabledEvent(object paymentType, object mobileProductName, object cost) : 
                base("PAYMENT_DISABLED") {
            this.payment_type = paymentType.ToString();
            this.mobile_product_name = mobileProductName.ToString();
            this.cost = cost.ToString();
        }
    }
    
    public class PaymentRestrictedEvent : EventBase {
        
        public string payment_type;
        
        public string mobile_product_name;
        
        public string cost;

        public PaymentRestrictedEvent(object paymentType, object mobileProductName, object cost) : 
                base("PAYMENT_RESTRICTED") {
            this.payment_type = paymentType.ToString();
            this.mobile_product_name = mobileProductName.ToString();
            this.cost = cost.ToString();
        }
    }
    
    /// <summary>
    /// The three fields here are the common core that every payment event below repeats in the same
    /// order.
    /// </summary>
    public class PaymentStartedEvent : EventBase {
        
        public string payment_type;
        
        public string mobile_product_name;
        
        public string cost;

        public PaymentStartedEvent(object paymentType, object mobileProductName, object cost) : 
                base("PAYMENT_STARTED") {
            this.payment_type = paymentType.ToString();
            this.mobile_product_name = mobileProductName.ToString();
            this.cost = cost.ToString();
        }
    }
    
    /// <summary>
    /// Success and canceled add transaction_id to the core fields. A null id throws, so a payment
    /// without an id still needs some non-null value here.
    /// </summary>
    public class PaymentSuccessEvent : EventBase {
        
        public string payment_type;
        
        public string mobile_product_name;
        
        public string transaction_id;
        
        public string cost;

        public PaymentSuccessEvent(object paymentType, object mobileProductName, object transactionId, object cost) : 
                base("PAYMENT_SUCCESS") {
            this.payment_type = paymentType.ToString();
            this.mobile_product_name = mobileProductName.ToString();
            this.transaction_id = transactionId.ToString();
            this.cost = cost.ToString();
        }
    }
    
    /// <summary>
    /// Same four-field shape as PaymentSuccessEvent under the CANCELED name.
    /// </summary>
    public class PaymentCanceledEvent : EventBase {
        
        public string payment_type;
        
        public string mobile_product_name;
        
        public string transaction_id;
        
        public string cost;

        public PaymentCanceledEvent(object paymentType, object mobileProductName, object transactionId, object cost) : 
                base("PAYMENT_CANCELED") {
            this.payment_type = paymentType.ToString();
            this.mobile_product_name = mobileProductName.ToString();
            this.transaction_id = transactionId.ToString();
            this.cost = cost.ToString();
        }
    }
    
    /// <summary>
    /// Adds two separate error fields, each taken from its own argument with ToString(), so both
    /// must be non-null even when only one error occurred.
    /// </summary>
    public class PaymentPurchaseFailedEvent : EventBase {
        
        public string payment_type;
        
        public string mobile_product_name;
        
        public string transaction_id;
        
        public string cost;
        
        public string payment_error;
        
        public string purchase_error;

        public PaymentPurchaseFailedEvent(object paymentType, object mobileProductName, object transactionId, object cost, object paymentError, object purchaseError) : 
                base("PAYMENT_PURCHASE_FAILED") {
            this.payment_type = paymentType.ToString();
            this.mobile_product_name = mobileProductName.ToString();
            this.transaction_id = transactionId.ToString();
            this.cost = cost.ToString();
            this.payment_error = paymentError.ToString();
            this.purchase_error = purchaseError.ToString();
        }
    }
    
    public class PaymentVerifyFailedEvent : EventBase {
        
        public string payment_type;
        
        public string mobile_product_name;
        
        public string transaction_id;
        
        public string cost;
        
        public string payment_error;
        
        public string purchase_error;
        
        public string verify_status;
        
        public string transaction_status;
        
        public string payment;

        /// <summary>
        /// PaymentVerifyFailedEvent and PaymentLostEvent take the same nine object arguments in the
        /// same order. Because every parameter is object, swapping two arguments still compiles and
        /// stores the values under the wrong fields.
        /// </summary>
        public PaymentVerifyFailedEvent(object paymentType, object mobileProductName, object transactionId, object cost, object paymentError, object purchaseError, object verifyStatus, object transactionStatus, object payment) : 
                base("PAYMENT_VERIFY_FAILED") {
            this.payment_type = paymentType.ToString();
            this.mobile_product_name = mobileProductName.ToString();
            this.transaction_id = transactionId.ToString();
            this.cost = cost.ToString();
            this.payment_error = paymentError.ToString();
            this.purchase_error = purchaseError.ToString();
            this.verify_status = verifyStatus.ToString();
            this.transaction_status = transactionStatus.ToString();
            this.payment = payment.ToString();
        }
    }
    
    public class PaymentLostEvent : EventBase {
        
        public string payment_type;
        
        public string mobile_product_name;
        
        public string transaction_id;
        
        public string cost;
        
        public string payment_error;
        
        public string purchase_error;
        
        public string verify_status;
        
        public string transaction_status;
        
        public string payment;

        /// <summary>
        /// Same nine-field layout and conversion as PaymentVerifyFailedEvent, under the
        /// PAYMENT_LOST name.
        /// </summary>
        public PaymentLostEvent(object paymentType, object mobileProductName, object transactionId, object cost, object paymentError, object purchaseError, object verifyStatus, object transactionStatus, object payment) : 
                base("PAYMENT_LOST") {
            this.payment_type = paymentType.ToString();
            this.mobile_product_name = mobileProductName.ToString();
            this.transaction_id = transactionId.ToString();
            this.cost = cost.ToString();
            this.payment_error = paymentError.ToString();
            this.purchase_error = purchaseError.ToString();
            this.verify_status = verifyStatus.ToString();
            this.transaction_status = transactionStatus.ToString();
            this.payment = payment.ToString();
        }
    }
    
    /// <summary>
    /// The three recovery events drop the error fields and keep transaction_status alongside the
    /// four basic payment fields.
    /// </summary>
    public class PaymentRecoveredEvent : EventBase {
        
        public string payment_type;
        
        public string mobile_product_name;
        
        public string transaction_id;
        
        public string cost;
        
        public string transaction_status;

        public PaymentRecoveredEvent(object paymentType, object mobileProductName, object transactionId, object cost, object transactionStatus) : 
                base("PAYMENT_RECOVERED") {
            this.payment_type = paymentType.ToString();
            this.mobile_product_name = mobileProductName.ToString();
            this.transaction_id = transactionId.ToString();
            this.cost = cost.ToString();
            this.transaction_status = transactionStatus.ToString();
        }
    }
    
    public class PaymentRecoveryFailedEvent : EventBase {
        
        public string payment_type;
        
        public string mobile_product_name;
        
        public string transaction_id;
        
        public string cost;
        
        public string transaction_status;

        /// <summary>
        /// Identical argument order to PaymentRecoveredEvent, so the two can be swapped at a call
        /// site by changing only the type name.
        /// </summary>
        public PaymentRecoveryFailedEvent(object paymentType, object mobileProductName, object transactionId, object cost, object transactionStatus) : 
                base("PAYMENT_RECOVERY_FAILED") {
            this.payment_type = paymentType.ToString();
            this.mobile_product_name = mobileProductName.ToString();
            this.transaction_id = transactionId.ToString();
            this.cost = cost.ToString();
            this.transaction_status = transactionStatus.ToString();
        }
    }
    
    public class PaymentRecoveryLostEvent : EventBase {
        
        public string payment_type;
        
        public string mobile_product_name;
        
        public string transaction_id;
        
        public string cost;
        
        public string transaction_status;

        public PaymentRecoveryLostEvent(object paymentType, object mobileProductName, object transactionId, object cost, object transactionStatus) : 
                base("PAYMENT_RECOVERY_LOST") {
            this.payment_type = paymentType.ToString();
            this.mobile_product_name = mobileProductName.ToString();
            this.transaction_id = transactionId.ToString();
            this.cost = cost.ToString();
            this.transaction_status = transactionStatus.ToString();
        }
    }
    
    /// <summary>
    /// permissions_set and permissions_declined hold the ToString() of their arguments. A
    /// collection such as List&lt;string&gt; yields its type name rather than its items, so lists
    /// must be joined into one string before they are passed.
    /// </summary>
    public class FacebookLoginEvent : EventBase {
        
        public string action;
        
        public string source;
        
        public string permissions_set;
        
        public string permissions_declined;
        
        public string has_fb_app;
        
        public string graph_api;

        public FacebookLoginEvent(object action, object source, object permissionsSet, object permissionsDeclined, object hasFbApp, object graphApi) : 
                base("FACEBOOK_LOGIN") {
            this.action = action.ToString();
            this.source = source.ToString();
            this.permissions_set = permissionsSet.ToString();
            this.permissions_declined = permissionsDeclined.ToString();
            this.has_fb_app = hasFbApp.ToString();
            this.graph_api = graphApi.ToString();
        }
    }
    
    public class FacebookShareEvent : EventBase {
        
        public string type;
        
        public string action;
        
        public string has_fb_app;

        /// <summary>
        /// type, action and has_fb_app are each stored as text, so a bool has_fb_app yields "True"
        /// or "False".
        /// </summary>
        public FacebookShareEvent(object type, object action, object hasFbApp) : 
                base("FACEBOOK_SHARE") {
            this.type = type.ToString();
            this.action = action.ToString();
            this.has_fb_app = hasFbApp.ToString();
        }
    }
    
    public class FacebookPermissionsFlowEvent : EventBase {
        
        public string action;
        
        public string permissions;
        
        public string source;
        
        public string popup;

        /// <summary>
        /// permissions follows the same rule as the login event: pass a prepared string, because
        /// ToString() of a collection does not list its contents.
        /// </summary>
        public FacebookPermissionsFlowEvent(object action, object permissions, object source, object popup) : 
                base("FACEBOOK_PERMISSIONS_FLOW") {
            this.action = action.ToString();
            this.permissions = permissions.ToString();
            this.source = source.ToString();
            this.popup = popup.ToString();
        }
    }
    
    public class FacebookErrorEvent : EventBase {
        
        public string error_code;
        
        public string error_description;
        
        public string source;
        
        public string request;

        /// <summary>
        /// error_code is text, so a numeric code 5 becomes "5"; the description, source and request
        /// must all be non-null.
        /// </summary>
        public FacebookErrorEvent(object errorCode, object errorDescription, object source, object request) : 
                base("FACEBOOK_ERROR") {
            this.error_code = errorCode.ToString();
            this.error_description = errorDescription.ToString();
            this.source = source.ToString();
            this.request = request.ToString();
        }
    }
    
    /// <summary>
    /// The Mgap impression pair carries the cost and the original transaction id, and the two
    /// differ only by SUCCESS or FAIL in the name.
    /// </summary>
    public class MgapImpressionSuccessEvent : EventBase {
        
        public string mgap_cost;
        
        public string orig_tran_id;

        public MgapImpressionSuccessEvent(object mgapCost, object origTranId) : 
                base("MGAP_IMPRESSION_SUCCESS") {
            this.mgap_cost = mgapCost.ToString();
            this.orig_tran_id = origTranId.ToString();
        }
    }
    
    public class MgapImpressionFailEvent : EventBase {
        
        public string mgap_cost;
        
        public string orig_tran_id;

        public MgapImpressionFailEvent(object mgapCost, object origTranId) : 
                base("MGAP_IMPRESSION_FAIL") {
            this.mgap_cost = mgapCost.ToString();
            this.orig_tran_id = origTranId.ToString();
        }
    }
    
    /// <summary>
    /// Keeps orig_tran_id, like the impression events, but carries user_action where they carry the
    /// cost.
    /// </summary>
    public class MgapUserActionEvent : EventBase {
        
        public string user_action;
        
        public string orig_tran_id;

        public MgapUserActionEvent(object userAction, object origTranId) : 
                base("MGAP_USER_ACTION") {
            this.user_action = userAction.ToString();
            this.orig_tran_id = origTranId.ToString();
        }
    }
    
    /// <summary>
    /// Holds six values as text, each recorded as given with no cross-check between them; a
    /// multiplier 3, original coins 1000 and total 3000 are stored as "3", "1000" and "3000".
    /// </summary>
    public class MgapGameUserActionEvent : EventBase {
        
        public string mgap_id;
        
        public string winning_multiplier;
        
        public string orig_transaction_coins;
        
        public string win_total_coins_amount;
        
        public string mgap_cost;
        
        public string orig_tran_id;

        public MgapGameUserActionEvent(object mgapId, object winningMultiplier, object origTransactionCoins, object winTotalCoinsAmount, object mgapCost, object origTranId) : 
                base("MGAP_GAME_USER_ACTION") {
            this.mgap_id = mgapId.ToString();
            this.winning_multiplier = winningMultiplier.ToString();
            this.orig_transaction_coins = origTransactionCoins.ToString();
            this.win_total_coins_amount = winTotalCoinsAmount.ToString();
            this.mgap_cost = mgapCost.ToString();
            this.orig_tran_id = origTranId.ToString();
        }
    }
    
    /// <summary>
    /// Payload-free event named GCP_DIALOG_COLLECT_ALL.
    /// </summary>
    public class GcpDialogCollectAllEvent : EventBase {

        public GcpDialogCollectAllEvent() : 
                base("GCP_DIALOG_COLLECT_ALL") {
        }
    }
    
    /// <summary>
    /// The Sof classes split outcomes by step and by a Main or Rus suffix into separate types;
    /// among the impression events only SofImpressionFailEvent has a payload, error_message.
    /// </summary>
    public class SofImpressionSuccessEvent : EventBase {

        public SofImpressionSuccessEvent() : 
                base("SOF_IMPRESSION_SUCCESS") {
        }
    }
    
    public class SofImpressionFailEvent : EventBase {
        
        public string error_message;

        public SofImpressionFailEvent(object errorMessage) : 
                base("SOF_IMPRESSION_FAIL") {
            this.error_message = errorMessage.ToString();
        }
    }
    
    public class SofUserActionCloseMainEvent : EventBase {

        public SofUserActionCloseMainEvent() : 
                base("SOF_USER_ACTION_CLOSE_MAIN") {
        }
    }
    
    public class SofUserActionStartPurchaseMainEvent : EventBase {

        public SofUserActionStartPurchaseMainEvent() : 
                base("SOF_USER_ACTION_START_PURCHASE_MAIN") {
        }
    }
    
    /// <summary>
    /// Each Main type has a Rus twin with the same fields; the suffix in the name string is the
    /// only difference, so the caller chooses the variant by picking the class.
    /// </summary>
    public class SofUserActionStartPurchaseRusEvent : EventBase {

        public SofUserActionStartPurchaseRusEvent() : 
                base("SOF_USER_ACTION_START_PURCHASE_RUS") {
        }
    }
    
    public class SofImpressionPurchaseScreenSuccessMainEvent : EventBase {

        public SofImpressionPurchaseScreenSuccessMainEvent() : 
                base("SOF_IMPRESSION_PURCHASE_SCREEN_SUCCESS_MAIN") {
        }
    }
    
    public class SofImpressionPurchaseScreenSuccessRusEvent : EventBase {

        public SofImpressionPurchaseScreenSuccessRusEvent() : 
                base("SOF_IMPRESSION_PURCHASE_SCREEN_SUCCESS_RUS") {
        }
    }
    
    /// <summary>
    /// The purchase-fail, purchase-cancel and transaction-created Sof events each carry only
    /// transaction_id, which must be non-null.
    /// </summary>
    public class SofActionPurchaseFailMainEvent : EventBase {
        
        public string transaction_id;

        public SofActionPurchaseFailMainEvent(object transactionId) : 
                base("SOF_ACTION_PURCHASE_FAIL_MAIN") {
            this.transaction_id = transactionId.ToString();
        }
    }
    
    public class SofActionPurchaseFailRusEvent : EventBase {
        
        public string transaction_id;

        public SofActionPurchaseFailRusEvent(object transactionId) : 
                base("SOF_ACTION_PURCHASE_FAIL_RUS") {
            this.transaction_id = transactionId.ToString();
        }
    }
    
    public class SofActionPurchaseCancelMainEvent : EventBase {
        
        public string transaction_id;

        public SofActionPurchaseCancelMainEvent(object transactionId) : 
                base("SOF_ACTION_PURCHASE_CANCEL_MAIN") {
            this.transaction_id = transactionId.ToString();
        }
    }
    
    public class SofActionPurchaseCancelRusEvent : EventBase {
        
        public string transaction_id;

        public SofActionPurchaseCancelRusEvent(object transactionId) : 
                base("SOF_ACTION_PURCHASE_CANCEL_RUS") {
            this.transaction_id = transactionId.ToString();
        }
    }
    
    public class SofTransactionCreatedMainEvent : EventBase {
        
        public string transaction_id;

        public SofTransactionCreatedMainEvent(object transactionId) : 
                base("SOF_TRANSACTION_CREATED_MAIN") {
            this.transaction_id = transactionId.ToString();
        }
    }
    
    public class SofTransactionCreatedRusEvent : EventBase {
        
        public string transaction_id;

        public SofTransactionCreatedRusEvent(object transactionId) : 
                base("SOF_TRANSACTION_CREATED_RUS") {
            this.transaction_id = transactionId.ToString();
        }
    }
    
    /// <summary>
    /// The Sof exit, spin, spin recovery mode and collect events carry no fields.
    /// </summary>
    public class SofActionExitEvent : EventBase {

        public SofActionExitEvent() : 
                base("SOF_ACTION_EXIT") {
        }
    }
    
    public class SofUserActionSpinEvent : EventBase {

        public SofUserActionSpinEvent() : 
                base("SOF_USER_ACTION_SPIN") {
        }
    }
    
    public class SofUserActionSpinRecoveryModeEvent : EventBase {

        public SofUserActionSpinRecoveryModeEvent() : 
                base("SOF_USER_ACTION_SPIN_RECOVERY_MODE") {
        }
    }
    
    public class SofActionCollectEvent : EventBase {

        public SofActionCollectEvent() : 
                base("SOF_ACTION_COLLECT") {
        }
    }
    
    /// <summary>
    /// The three ExtraTimesUpDialog events have no payload, including the user action event, so
    /// this type does not record which action was taken.
    /// </summary>
    public class ExtraTimesUpDialogImpressionSuccessEvent : EventBase {

        public ExtraTimesUpDialogImpressionSuccessEvent() : 
                base("EXTRA_TIMES_UP_DIALOG_IMPRESSION_SUCCESS") {
        }
    }
    
    public class ExtraTimesUpDialogImpressionFailEvent : EventBase {

        public ExtraTimesUpDialogImpressionFailEvent() : 
                base("EXTRA_TIMES_UP_DIALOG_IMPRESSION_FAIL") {
        }
    }
    
    public class ExtraTimesUpDialogUserActionEvent : EventBase {

        public ExtraTimesUpDialogUserActionEvent() : 
                base("EXTRA_TIMES_UP_DIALOG_USER_ACTION") {
        }
    }
    
    /// <summary>
    /// reason is stored through ToString(); among the Ru events only this one, the stars event and
    /// the two after-rate action events carry fields.
    /// </summary>
    public class RuTriggerTypeDescEvent : EventBase {
        
        public string reason;

        public RuTriggerTypeDescEvent(object reason) : 
                base("RU_TRIGGER_TYPE_DESC") {
            this.reason = reason.ToString();
        }
    }
    
    public class RuImpressionSuccessEvent : EventBase {

        public RuImpressionSuccessEvent() : 
                base("RU_IMPRESSION_SUCCESS") {
        }
    }
    
    public class RuMainImpressionFailEvent : EventBase {

        public RuMainImpressionFailEvent() : 
                base("RU_MAIN_IMPRESSION_FAIL") {
        }
    }
    
    public class RuUserActionCloseMainEvent : EventBase {

        public RuUserActionCloseMainEvent() : 
                base("RU_USER_ACTION_CLOSE_MAIN") {
        }
    }
    
    /// <summary>
    /// Stores the selected star count and the coins amount as text, so 5 and 2000 become "5" and
    /// "2000".
    /// </summary>
    public class RuUserActionStarsEvent : EventBase {
        
        public string user_stars_selection;
        
        public string rate_us_coins;

        public RuUserActionStarsEvent(object userStarsSelection, object rateUsCoins) : 
                base("RU_USER_ACTION_STARS") {
            this.user_stars_selection = userStarsSelection.ToString();
            this.rate_us_coins = rateUsCoins.ToString();
        }
    }
    
    /// <summary>
    /// This class and RuAfterRateActionPressEvent both store user_action and differ only by GET or
    /// PRESS in the name.
    /// </summary>
    public class RuAfterRateActionGetEvent : EventBase {
        
        public string user_action;

        public RuAfterRateActionGetEvent(object userAction) : 
                base("RU_AFTER_RATE_ACTION_GET") {
            this.user_action = userAction.ToString();
        }
    }
    
    public class RuAfterRateImpressionFailEvent : EventBase {

        public RuAfterRateImpressionFailEvent() : 
                base("RU_AFTER_RATE_IMPRESSION_FAIL") {
        }
    }
    
    public class RuAfterRateActionPressEvent : EventBase {
        
        public string user_action;

        public RuAfterRateActionPressEvent(object userAction) : 
                base("RU_AFTER_RATE_ACTION_PRESS") {
            this.user_action = userAction.ToString();
        }
    }
}
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events {
    using Evtero.Ext;
    using System;
    
    
    // ReSharper disable All
    
    public abstract class LoadingEventBase : LoadingEvent {
        
        /// <summary>
        /// Unix time taken once in the constructor from DateTime.Now through the ToUnixTime
        /// extension; because it is readonly, an event created early and used later keeps its
        /// construction time.
        /// </summary>
        public readonly long client_time;
        
        /// <summary>
        /// Abstract with a protected constructor: subclasses supply only an action name, which
        /// LoadingEvent stores in action while the event name stays LOADING. client_time is set
        /// after the base constructor has run.
        /// </summary>
        protected LoadingEventBase(string action) : 
                base(action) {
            this.client_time = DateTime.Now.ToUnixTime();
        }
    }
    
    public class LaunchedEvent : LoadingEventBase {

        public LaunchedEvent() : 
                base("LAUNCHED") {
            // Sets the inherited Percent to 100000000. LoadStartedEvent, LoadFinishedEvent,
            // LoadInterruptedEvent, AppResumedEvent, FirstTimeSpinEvent and
            // FirstTimeCollectBonusEvent assign the same constant; the other LoadingEventBase
            // subclasses do not assign Percent.
            this.Percent = 100000000;
        }
    }
    
    /// <summary>
    /// LoginScreenEvent, LoginFbEvent, LoginSucceededEvent and LoginFailedEvent each pass only
    /// their action name, so they share the LOADING event name and the client_time field.
    /// </summary>
    public class LoginScreenEvent : LoadingEventBase {

        public LoginScreenEvent() : 
                base("LOGIN_SCREEN") {
        }
    }
    
    public class LoginFbEvent : LoadingEventBase {

        public LoginFbEvent() : 
                base("LOGIN_FB") {
        }
    }
    
    public class LoginSucceededEvent : LoadingEventBase {

        public LoginSucceededEvent() : 
                base("LOGIN_SUCCEEDED") {
        }
    }
    
    public class LoginFailedEvent : LoadingEventBase {

        public LoginFailedEvent() : 
                base("LOGIN_FAILED") {
        }
    }
    
    /// <summary>
    /// Derives from LoadingStartedEvent, so it keeps the LOADING_STARTED name and the action and
    /// timestamp fields and adds only the Percent assignment; it has no client_time, which belongs
    /// to LoadingEventBase.
    /// </summary>
    public class LoadStartedEvent : LoadingStartedEvent {

        public LoadStartedEvent(object action, object timestamp) : 
                base(action, timestamp) {
            this.Percent = 100000000;
        }
    }
    
    /// <summary>
    /// Same pattern as LoadStartedEvent for LOADING_FINISHED, forwarding action and duration
    /// unchanged.
    /// </summary>
    public class LoadFinishedEvent : LoadingFinishedEvent {

        public LoadFinishedEvent(object action, object duration) : 
                base(action, duration) {
            this.Percent = 100000000;
        }
    }
    
    /// <summary>
    /// Same pattern for LOADING_INTERRUPTED, forwarding only the error.
    /// </summary>
    public class LoadInterruptedEvent : LoadingInterruptedEvent {

        public LoadInterruptedEvent(object error) : 
                base(error) {
            this.Percent = 100000000;
        }
    }
    
    /// <summary>
    /// Forwards is_resumed unchanged to ApplicationResumedEvent, which stores its ToString() text,
    /// and then sets Percent.
    /// </summary>
    public class AppResumedEvent : ApplicationResumedEvent {

        public AppResumedEvent(object is_resumed) : 
                base(is_resumed) {
            this.Percent = 100000000;
        }
    }
    
    /// <summary>
    /// Forwards timestamp and machineId unchanged to FirstSpinEvent and then assigns Percent, so
    /// the event name and fields are whatever FirstSpinEvent defines.
    /// </summary>
    public class FirstTimeSpinEvent : FirstSpinEvent {

        public FirstTimeSpinEvent(object timestamp, object machineId) : 
                base(timestamp, machineId) {
            this.Percent = 100000000;
        }
    }
    
    /// <summary>
    /// Same pattern for CollectBonusEvent, forwarding only a timestamp.
    /// </summary>
    public class FirstTimeCollectBonusEvent : CollectBonusEvent {

        public FirstTimeCollectBonusEvent(object timestamp) : 
                base(timestamp) {
            this.Percent = 100000000;
        }
    }
    
    /// <summary>
    /// Unlike the other loading steps it stores a payload, runtime_adx_cs.
    /// </summary>
    public class AdxCsRecvdEvent : LoadingEventBase {
        
        /// <summary>
        /// Assigned directly without ToString(), so a null argument is kept as null instead of
        /// throwing.
        /// </summary>
        public readonly string runtime_adx_cs;

        public AdxCsRecvdEvent(string runtimeAdxCs) : 
                base("ADX_CS_RECVD") {
            this.runtime_adx_cs = runtimeAdxCs;
        }
    }
    
    /// <summary>
    /// This class and ALoginScreenButtonLaterEvent record the two buttons as actions of the LOADING
    /// event, each with its own client_time.
    /// </summary>
    public class ALoginScreenButtonConnectEvent : LoadingEventBase {

        public ALoginScreenButtonConnectEvent() : 
                base("A_LOGIN_SCREEN_BUTTON_CONNECT") {
        }
    }
    
    public class ALoginScreenButtonLaterEvent : LoadingEventBase {

        public ALoginScreenButtonLaterEvent() : 
                base("A_LOGIN_SCREEN_BUTTON_LATER") {
        }
    }
}
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events {
    // ReSharper disable All
    
    public class MonetizationDialogUserActionCompletedEvent : MonitezationDialogUserActionEvent {

        /// <summary>
        /// The completed and cancelled classes differ only in the leading literal passed to
        /// MonitezationDialogUserActionEvent, 1 here and 0 in the cancelled class; the image URL,
        /// SKU id and cost pass through unchanged.
        /// </summary>
        public MonetizationDialogUserActionCompletedEvent(string imageUrl, string skuId, double cost) : 
                base(1, imageUrl, skuId, cost) {
        }
    }
    
    public class MonetizationDialogUserActionCancelledEvent : MonitezationDialogUserActionEvent {

        /// <summary>
        /// Passes 0 where the completed class passes 1, with the same three forwarded values.
        /// </summary>
        public MonetizationDialogUserActionCancelledEvent(string imageUrl, string skuId, double cost) : 
                base(0, imageUrl, skuId, cost) {
        }
    }
}
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events {
    using System;
    
    
    // ReSharper disable All
    
    public class PaymentPageUserActionCompletedEvent : PaymentPageUserActionEvent {

        /// <summary>
        /// Passes "1" as the third argument, between the button URL and the option fields, and
        /// forwards the rest unchanged; isQuickBuyPayment defaults to 1 when omitted.
        /// </summary>
        public PaymentPageUserActionCompletedEvent(object imageUrl, object buyButtonUrl, object optionCost, object optionSkuId, object chosenOptionNumber, object optionQuantity, int isQuickBuyPayment = 1) : 
                base(imageUrl, buyButtonUrl, "1", optionCost, optionSkuId, chosenOptionNumber, optionQuantity, isQuickBuyPayment) {
        }
    }
    
    public class PaymentPageUserActionCanceledEvent : PaymentPageUserActionEvent {

        /// <summary>
        /// Passes "0" in the same position and fills the four option arguments with empty strings,
        /// so no option data is recorded; isQuickBuyPayment still defaults to 1.
        /// </summary>
        public PaymentPageUserActionCanceledEvent(object imageUrl, object buyButtonUrl, int isQuickBuyPayment = 1) : 
                base(imageUrl, buyButtonUrl, "0", "", "", "", "", isQuickBuyPayment) {
        }
    }
}
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events {
    using System;
    using BRITEVEX.Shared.API.Model.PersonalOffers;
    
    
    // ReSharper disable All
    
    public class PoImpressionUserCompletedActionEvent : PoImpressionUserActionEvent {

        /// <summary>
        /// Passes user_action "1" and reuses the UserOffer constructor of
        /// PoImpressionUserActionEvent, so offer must be non-null.
        /// </summary>
        public PoImpressionUserCompletedActionEvent(UserOffer offer, CrossoutPo crossOut) : 
                base("1", offer, crossOut) {
        }
    }
    
    public class PoImpressionUserCanceledActionEvent : PoImpressionUserActionEvent {

        /// <summary>
        /// Same as the completed variant with user_action "0".
        /// </summary>
        public PoImpressionUserCanceledActionEvent(UserOffer offer, CrossoutPo crossOut) : 
                base("0", offer, crossOut) {
        }
    }
}
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events {
    using System;
    
    
    // ReSharper disable All
    
    public abstract class PreLoginFbDialogBase : PreloginFbDialogEvent {
        
        /// <summary>
        /// Converts the FbDialogTypes value to its underlying int before passing it on, so type_id
        /// stores a number such as "3" for a member with value 3, not the member name. The class is
        /// abstract, so only a derived class can be constructed.
        /// </summary>
        protected PreLoginFbDialogBase(FbDialogTypes type_id, string action) : 
                base(((int)(type_id)), action) {
        }
    }
    // ReSharper restore All
}
