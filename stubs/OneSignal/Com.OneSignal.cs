// Stand-in for the OneSignal push SDK binding (Com.OneSignal), which no registry serves.
// No push service is reachable here: initialization is accepted and keeps the app's notification
// handlers, tags are kept in memory, and no device ids ever become available, so the ids callback
// is never called. Only a test's own call to Deliver hands a notification to the handlers; nothing
// of the program calls it.
using System;
using System.Collections.Generic;

namespace Com.OneSignal
{
	public class OSNotificationPayload
	{
		public string body;
		public Dictionary<string, object> additionalData = new Dictionary<string, object> ();
	}

	public class OSNotification
	{
		public OSNotificationPayload payload = new OSNotificationPayload ();
	}

	public class OSNotificationOpenedResult
	{
		public OSNotification notification = new OSNotification ();
	}

	public static class OneSignal
	{
		public delegate void NotificationReceived (OSNotification notification);

		public delegate void NotificationOpened (OSNotificationOpenedResult result);

		public delegate void IdsAvailableCallback (string playerID, string pushToken);

		public delegate void TagsReceived (Dictionary<string, object> tags);

		static readonly Dictionary<string, object> _tags = new Dictionary<string, object> ();
		static NotificationReceived _received;
		static NotificationOpened _opened;

		/// <summary>
		/// Its handlers become the SDK's at EndInit, replacing those of an earlier initialization.
		/// </summary>
		public class Builder
		{
			NotificationReceived _received;
			NotificationOpened _opened;

			public Builder Settings (Dictionary<string, bool> settings)
			{
				return this;
			}

			public Builder HandleNotificationReceived (NotificationReceived handler)
			{
				_received = handler;
				return this;
			}

			public Builder HandleNotificationOpened (NotificationOpened handler)
			{
				_opened = handler;
				return this;
			}

			public void EndInit ()
			{
				OneSignal._received = _received;
				OneSignal._opened = _opened;
			}
		}

		public static Builder StartInit (string appId, string googleProjectNumber)
		{
			return new Builder ();
		}

		/// <summary>
		/// A test's own call: the notification arrives, and the user opens it.
		/// </summary>
		public static void Deliver (OSNotification notification)
		{
			_received?.Invoke (notification);
			_opened?.Invoke (new OSNotificationOpenedResult { notification = notification });
		}

		/// <summary>
		/// Ids come from the push service after registration; none is reachable here.
		/// </summary>
		public static void IdsAvailable (IdsAvailableCallback callback)
		{
		}

		public static void RegisterForPushNotifications ()
		{
		}

		/// <summary>
		/// The subscription is kept by the push service; none is reachable here.
		/// </summary>
		public static void SetSubscription (bool enable)
		{
		}

		public static void SendTag (string key, string value)
		{
			lock (_tags)
				_tags [key] = value;
		}

		public static void SendTags (IDictionary<string, string> tags)
		{
			lock (_tags)
				foreach (var tag in tags)
					_tags [tag.Key] = tag.Value;
		}

		public static void DeleteTags (IList<string> keys)
		{
			lock (_tags)
				foreach (var key in keys)
					_tags.Remove (key);
		}

		public static void GetTags (TagsReceived callback)
		{
			Dictionary<string, object> tags;
			lock (_tags)
				tags = new Dictionary<string, object> (_tags);
			callback (tags);
		}
	}
}
