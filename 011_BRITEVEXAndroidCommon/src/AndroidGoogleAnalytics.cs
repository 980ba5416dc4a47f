/*
 * Adapts the shared analytics interface to one Google Analytics tracker, created per instance from
 * the tracking id. Every call builds a single hit with the matching builder and sends it on that
 * tracker. The shorter LogEvent overloads fill in an empty label and value 0. Exceptions are
 * reported through LogError as their ToString text.
 */
using System;
using Android.Gms.Analytics;
using Android.Content;
using Android.OS;
using BRITEVEX.Shared.Analytics;
	using Android.Gms.Analytics.HitBuilders;

	namespace BRITEVEX.Android.Common
	{
		public class AndroidGoogleAnalytics : IGoogleAnalytics
		{
            readonly string _vendorType;

            public AndroidGoogleAnalytics(Context context, string trackingId, string vendorType)
			{
			    _vendorType = vendorType;
			    var analytics = GoogleAnalytics.GetInstance(context);
				_tracker = analytics.NewTracker(trackingId);
			}

			public void LogScreen(string screen)
			{
				_tracker.SetScreenName(screen);
				// The screen name is set on the tracker before the view hit is built and sent, so
				// the hit picks it up.
				_tracker.Send(new AppViewBuilder().Build());
			}

			public void LogEvent(string category, string name)
			{
				LogEvent(category, name, string.Empty);
			}

			public void LogEvent(string category, string name, string label)
			{
				LogEvent(category, name, label, 0);
			}

			public void LogEvent(string category, string name, string label, int value)
			{
				_tracker.Send(new EventBuilder().SetCategory(category).SetLabel(label)
											    .SetAction(name).SetValue(value).Build());
			}

			public void LogTiming(TimeSpan time, string category, string variable, string label)
			{
				// The duration is truncated to whole milliseconds, e.g. 1.9 ms is sent as 1.
				_tracker.Send(new TimingBuilder().SetCategory(category)
											     .SetLabel(label)
											     .SetVariable(variable)
											     .SetValue((long)time.TotalMilliseconds)
											     .Build());
			}

			public void LogError(string message)
			{
				_tracker.Send(new ExceptionBuilder().SetDescription(message).Build());
			}

			public void LogException(Exception ex)
			{
				LogError(ex.ToString());
			}

			public void SetVariable(int index, string value)
			{
				var builder = new AppViewBuilder();
				// Sends a view hit whose only extra data is the custom dimension at the given
				// index.
				builder.SetCustomDimension(index, value);
				_tracker.Send(builder.Build());
			}

			public void SendTransaction(InAppPurchases.IPayment<Shared.Payments.Service.PaymentExtra> payment, string productType, double cost) {
				var b = new TransactionBuilder();
				b.SetTransactionId (payment.Extra.TransactionId);
				b.SetAffiliation (_vendorType);
				// Revenue is sent as cost times 1,000,000, e.g. 0.99 becomes 990000. The currency
				// is fixed to USD and the affiliation is the vendor type given to the constructor.
				b.SetRevenue (cost * 1000000.0);
				b.SetCurrencyCode ("USD");
				var hit = b.Build ();
				_tracker.Send (hit);
			}

			Tracker _tracker;
	    }
	}
