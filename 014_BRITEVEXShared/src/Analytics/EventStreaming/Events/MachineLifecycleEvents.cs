/*
 * Defines the machine, login, in-app, lotto and error analytics events. Each class passes a fixed
 * uppercase event name to EventBase and keeps its payload in public snake_case string fields. The
 * object-taking constructors call ToString on each argument, so any null argument throws
 * NullReferenceException. Typed overloads turn ints, enums and TimeSpans into text, often in a
 * different parameter order, and then chain into the object constructor. In-app events built from
 * a UserMessage also attach a transaction funnel id.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
	/// <summary>
	/// Auto spin started event.
	/// </summary>
	public class AutoSpinStartedEvent : EventBase
	{
		public string machine_id;
		public string spins_selected;

		public AutoSpinStartedEvent(object machineId, object spinsSelected)
			: base("AUTO_SPIN_STARTED")
		{
			machine_id = machineId.ToString();
			spins_selected = spinsSelected.ToString();
		}

		/// <summary>
		/// Takes spins first and machine second, the reverse of the object constructor; with two
		/// ints this overload wins, so (5, 42) records 5 spins on machine 42.
		/// </summary>
		public AutoSpinStartedEvent(int spinsSelected,int machineId)
			:this(machineId.ToString(), spinsSelected.ToString())
		{
		}
	}

	/// <summary>
	/// Auto spin ended event.
	/// </summary>
	public class AutoSpinEndedEvent : EventBase
	{
		public string spins_done;
		public string spins_finish_reason;
		public string machine_id;
		public string spins_selected;

		public AutoSpinEndedEvent(object spinsDone, object spinsFinishReason, object machineId,object spinsSelected)
			: base("AUTO_SPIN_ENDED")
		{
			spins_done = spinsDone.ToString();
			spins_finish_reason = spinsFinishReason.ToString();
			machine_id = machineId.ToString();
			spins_selected = spinsSelected.ToString();
		}

		/// <summary>
		/// Takes selected, done, reason, machine, while the object constructor takes done, reason,
		/// machine, selected; the enum reason is sent by its member name through ToString.
		/// </summary>
		public AutoSpinEndedEvent(int spinsSelected, int spinsDone, AutoSpinsFinishReason spinsFinishReason, int machineId)
			:this(spinsDone.ToString(), spinsFinishReason.ToString(),machineId.ToString(), spinsSelected.ToString())
		{
		}
	}

	/// <summary>
	/// Error event.
	/// </summary>
	public class ErrorEvent : EventBase 
    {
        public string message;
        public string stack;
        public string caught_by;
        public string level;

        /// <summary>
        /// Every argument must be non-null, because each is converted with ToString.
        /// </summary>
        public ErrorEvent(object message, object stack, object caughtBy, object level)
            : base("ERROR")
        {
           this.message = message.ToString();
            this.stack = stack.ToString();
            this.caught_by = caughtBy.ToString();
            this.level = level.ToString();
        }
    }

	public class ReconnectionEvent : EventBase
	{
		/// <summary>
		/// The field names keep camelCase to match the errorId and requestEndpoint keys in
		/// EventFields.
		/// </summary>
		public string errorId;
		public string error_description;
		public string requestEndpoint;

		public ReconnectionEvent(object errorid, object errorDescription, object requestendpoint )
            : base("RECONNECTION")
        {
            errorId = errorid.ToString();
            error_description = errorDescription.ToString();
			requestEndpoint = requestendpoint.ToString();
        }
	}

	/// <summary>
	/// Silent login event.
	/// </summary>
	public class SilentLoginEvent : EventBase 
	{
		public SilentLoginEvent()
			: base("SILENT_LOGIN")
		{
		}
	}

	/// <summary>
	/// Silent relogin event.
	/// </summary>
	public class SilentReloginEvent : EventBase
	{
		public SilentReloginEvent()
			: base("SILENT_RELOGIN")
		{
		}
	}

    public class ForcedReloginAfterIdleEvent : EventBase
    {
        public ForcedReloginAfterIdleEvent()
            : base("FORCED_RELOGIN_AFTER_IDLE")
        {
        }
    }

	/// <summary>
	/// In app impression success event.
	/// </summary>
	public class InAppImpressionSuccessEvent : EventBase
	{
		public string in_app_id;
		public string image_url;
		/// <summary>
		/// Readonly and set only by the UserMessage constructor; the object constructor leaves it
		/// null.
		/// </summary>
		public readonly string tran_funnel_id;

		public InAppImpressionSuccessEvent(object inAppId, object imageUrl)
			: base("IN_APP_IMPRESSION_SUCCESS")
		{
			in_app_id = inAppId.ToString();
			image_url = imageUrl.ToString();
		}

		public InAppImpressionSuccessEvent(API.UserMessage message)
			: this(message.message_id, message.message_url)
		{
			// Runs after the chained constructor has filled in_app_id and image_url, and each
			// event built this way calls TranFunnelId.Create once.
			tran_funnel_id = TranFunnelId.Create();
		}
	}

	/// <summary>
	/// In app impression fail event.
	/// </summary>
	public class InAppImpressionFailEvent : EventBase
	{
		public string in_app_id;
		public string image_url;

		public InAppImpressionFailEvent(object inAppId, object imageUrl)
			: base("IN_APP_IMPRESSION_FAIL")
		{
			in_app_id = inAppId.ToString();
			image_url = imageUrl.ToString();
		}

		/// <summary>
		/// Unlike the success event, this event attaches no funnel id.
		/// </summary>
		public InAppImpressionFailEvent(API.UserMessage message)
			: this(message.message_id, message.message_url)
		{
		}
	}


	/// <summary>
	/// In app user action event.
	/// </summary>
	public class InAppUserActionEvent : EventBase
	{
		public string user_action;
		public string action_data;
		public string in_app_id;
		public string image_url;
		public readonly string tran_funnel_id;

		public InAppUserActionEvent(object userAction, object actionData, object inAppId, object imageUrl)
			: base("IN_APP_USER_ACTION")
		{
			user_action = userAction.ToString();
			action_data = actionData.ToString();
			in_app_id = inAppId.ToString();
			image_url = imageUrl.ToString();
		}

        public InAppUserActionEvent(API.UserMessage message, int action)
            : this(action.ToString(), message.act_data ?? "(null)", message.message_id, message.message_url)
        {
            // Uses TranFunnelId.Get, where the impression event uses Create.
            tran_funnel_id = TranFunnelId.Get();
        }
	}

	/// <summary>
	/// Lotto bonus collect event.
	/// </summary>
	public class CollectLottoBonusEvent : EventBase 
	{
		public CollectLottoBonusEvent()
			: base("COLLECT_LOTTO_BONUS")
		{
		}
	}

	/// <summary>
	/// Lotto bonus welcome screen event.
	/// </summary>
	public class LottoBonusWelcomeScreenEvent : EventBase 
	{
		public LottoBonusWelcomeScreenEvent()
			: base("LOTTO_BONUS_WELCOME_SCREEN")
		{
		}
	}

	/// <summary>
	/// Lotto bonus winning screen event.
	/// </summary>
	public class LottoBonusCompleteScreenEvent : EventBase 
	{
		public LottoBonusCompleteScreenEvent()
			: base("LOTTO_BONUS_COMPLETE_SCREEN")
		{
		}
	}

	/// <summary>
	/// Lotto bonus tooltip event.
	/// </summary>
	public class LottoBonusToolTipEvent : EventBase 
	{
		public LottoBonusToolTipEvent()
			: base("LOTTO_BONUS_TOOL_TIP")
		{
		}
	}

	/// <summary>
	/// Welcome popup event.
	/// </summary>
	public class WelcomePopupEvent : EventBase 
	{
		public WelcomePopupEvent()
			: base("WELCOME_POPUP")
		{
		}
	}

    /// <summary>
    /// Machine start load event.
    /// </summary>
    public class MachineStartLoadEvent : EventBase
    {
        public string machine_id;

        public MachineStartLoadEvent(object machineId)
            : base("MACHINE_START_LOAD")
        {
            machine_id = machineId.ToString();
        }

        /// <summary>
        /// Chosen over the object overload for an int argument; it only converts the id to text
        /// first.
        /// </summary>
        public MachineStartLoadEvent(int machineId)
            : this(machineId.ToString())
        {
        }
    }

    /// <summary>
	/// Machine loaded event.
	/// </summary>
	public class MachineLoadedEvent : EventBase
	{
        public string machine_load_time;
        public string machine_id;

		public MachineLoadedEvent(object machineLoadTime, object machineId)
			: base("MACHINE_LOADED")
		{
            machine_load_time = machineLoadTime.ToString();
            machine_id = machineId.ToString();
		}

		/// <summary>
		/// Takes the machine first and the load time second; the time is sent as total
		/// milliseconds, e.g. 1.5 seconds gives "1500".
		/// </summary>
		public MachineLoadedEvent(int machineId, System.TimeSpan machineLoadTime)
			: this(machineLoadTime.TotalMilliseconds.ToString(), machineId.ToString())
		{
		}
	}

    /// <summary>
    /// SpinCount COMPLETE event.
    /// </summary>
    public class SpinCountEvent : EventBase 
	{
		public string spin_duration;
		public string spin_number;
		public string time_in_machine;
        public string spins_per_minute;
		public string machine_id;

		public SpinCountEvent(object spinDuration, object spinNumber, object timeInMachine, object spinsPerMinute, object machineId)
			: base("SPIN_COUNT") 
		{
			spin_duration = spinDuration.ToString();
			spin_number = spinNumber.ToString();
			time_in_machine = timeInMachine.ToString();
            spins_per_minute = spinsPerMinute.ToString();
			machine_id = machineId.ToString();
		}

		/// <summary>
		/// Both TimeSpans become millisecond totals; spinsPerMinute is formatted with the current
		/// culture, so 2.5 can appear as "2.5" or "2,5" depending on the device locale.
		/// </summary>
		public SpinCountEvent(int machineId, System.TimeSpan spinDuration, int spinNumber,
			System.TimeSpan timeInMachine, double spinsPerMinute)
			: this(spinDuration.TotalMilliseconds.ToString(), 
				spinNumber.ToString(), 
				timeInMachine.TotalMilliseconds.ToString(), 
				spinsPerMinute.ToString(), 
				machineId.ToString())
		{
		}
	}

	/// <summary>
    /// MachineClosed event.
    /// </summary>
    public class MachineClosedEvent : EventBase 
    {
        public string spin_duration;
		public string total_spins;
		public string total_autospins;
		public string time_in_machine;
		public string spins_per_minute;
		public string machine_id;

		public MachineClosedEvent(object spinDuration, object totalSpins, object totalAutospins, object timeInMachine, object spinsPerMinute, object machineId)
			: base("MACHINE_CLOSED") 
		{
			spin_duration = spinDuration.ToString();
			total_spins = totalSpins.ToString();
			total_autospins = totalAutospins.ToString();
			time_in_machine = timeInMachine.ToString();
			spins_per_minute = spinsPerMinute.ToString();
			machine_id = machineId.ToString();
		}

		/// <summary>
		/// Reorders the values into spin duration, total spins, total autospins, time in machine,
		/// rate, machine id for the object constructor; both durations again become milliseconds.
		/// </summary>
		public MachineClosedEvent(
				int machineId, 
				System.TimeSpan spinDuration,
				System.TimeSpan timeInMachine, 
				double spinsPerMinute, 
				int totalSpins, 
				int totalAutospins)
			: this(
				spinDuration.TotalMilliseconds.ToString(),
				totalSpins.ToString(),
				totalAutospins.ToString(),
				timeInMachine.TotalMilliseconds.ToString(), 
				spinsPerMinute.ToString(), 
				machineId.ToString())
		{
		}
    }

    /// <summary>
    /// FirstSpin event.
    /// </summary>
    public class FirstSpinEvent : EventBase 
	{
		public string timestamp;
		public string machine_id;

		/// <summary>
		/// With no typed overload, the timestamp text is whatever the passed value's ToString
		/// yields, e.g. a DateTime formats in the current culture.
		/// </summary>
		public FirstSpinEvent(object timestamp, object machineId)
			: base("FIRST_SPIN") 
		{
			this.timestamp = timestamp.ToString();
			machine_id = machineId.ToString();
		}
	}

	/// <summary>
	/// User collected promo bonus event.
	/// </summary>
	public class CollectBonusEvent : EventBase 
	{
		public string timestamp;

		/// <summary>
		/// As with FirstSpinEvent, the caller's value decides the timestamp format.
		/// </summary>
		public CollectBonusEvent(object timestamp)
			: base("COLLECT_BONUS") 
		{
			this.timestamp = timestamp.ToString();
		}
	}
}
