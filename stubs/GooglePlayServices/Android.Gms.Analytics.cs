// Stand-in for the Google Analytics binding (Android.Gms.Analytics), which no registry serves.
// Hits are built as parameter maps; the analytics service is not reachable here, so a tracker
// sends them nowhere.
using System.Collections.Generic;
using Android.Content;

namespace Android.Gms.Analytics
{
	public class GoogleAnalytics : Java.Lang.Object
	{
		static readonly GoogleAnalytics _instance = new GoogleAnalytics ();

		GoogleAnalytics ()
		{
		}

		public static GoogleAnalytics GetInstance (Context context)
		{
			return _instance;
		}

		public Tracker NewTracker (string trackingId)
		{
			return new Tracker (trackingId);
		}
	}

	public class Tracker : Java.Lang.Object
	{
		internal Tracker (string trackingId)
		{
			TrackingId = trackingId;
		}

		public string TrackingId { get; }

		public string ScreenName { get; private set; }

		public void SetScreenName (string screenName)
		{
			ScreenName = screenName;
		}

		public void Send (IDictionary<string, string> hit)
		{
		}
	}
}

namespace Android.Gms.Analytics.HitBuilders
{
	public abstract class HitBuilder<T> where T : HitBuilder<T>
	{
		readonly Dictionary<string, string> _values = new Dictionary<string, string> ();

		protected HitBuilder (string hitType)
		{
			Set ("hitType", hitType);
		}

		protected T Set (string name, string value)
		{
			_values [name] = value;
			return (T) this;
		}

		public T SetCustomDimension (int index, string dimension)
		{
			return Set ("dimension" + index, dimension);
		}

		public IDictionary<string, string> Build ()
		{
			return new Dictionary<string, string> (_values);
		}
	}

	public class AppViewBuilder : HitBuilder<AppViewBuilder>
	{
		public AppViewBuilder () : base ("screenview")
		{
		}
	}

	public class EventBuilder : HitBuilder<EventBuilder>
	{
		public EventBuilder () : base ("event")
		{
		}

		public EventBuilder SetCategory (string category) { return Set ("category", category); }
		public EventBuilder SetAction (string action) { return Set ("action", action); }
		public EventBuilder SetLabel (string label) { return Set ("label", label); }
		public EventBuilder SetValue (long value) { return Set ("value", value.ToString ()); }
	}

	public class TimingBuilder : HitBuilder<TimingBuilder>
	{
		public TimingBuilder () : base ("timing")
		{
		}

		public TimingBuilder SetCategory (string category) { return Set ("category", category); }
		public TimingBuilder SetVariable (string variable) { return Set ("variable", variable); }
		public TimingBuilder SetLabel (string label) { return Set ("label", label); }
		public TimingBuilder SetValue (long value) { return Set ("value", value.ToString ()); }
	}

	public class ExceptionBuilder : HitBuilder<ExceptionBuilder>
	{
		public ExceptionBuilder () : base ("exception")
		{
		}

		public ExceptionBuilder SetDescription (string description) { return Set ("description", description); }
	}

	public class TransactionBuilder : HitBuilder<TransactionBuilder>
	{
		public TransactionBuilder () : base ("transaction")
		{
		}

		public TransactionBuilder SetTransactionId (string transactionId) { return Set ("transactionId", transactionId); }
		public TransactionBuilder SetAffiliation (string affiliation) { return Set ("affiliation", affiliation); }
		public TransactionBuilder SetRevenue (double revenue) { return Set ("revenue", revenue.ToString (System.Globalization.CultureInfo.InvariantCulture)); }
		public TransactionBuilder SetCurrencyCode (string currencyCode) { return Set ("currencyCode", currencyCode); }
	}
}
