// Stand-in for the Xamarin.Android host: the Android support library (v4 and v7) as the project's
// code calls it. Notifications are built and shown nowhere; services are not started here.
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;

namespace Android.Support.V4.App
{
	public class FragmentActivity : Activity
	{
		public FragmentActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}

	public class NotificationCompat : Java.Lang.Object
	{
		public abstract class Style : Java.Lang.Object
		{
		}

		public class BigPictureStyle : Style
		{
		}

		public class BigTextStyle : Style
		{
			public BigTextStyle BigText (string cs)
			{
				return this;
			}
		}

		public class Builder : Java.Lang.Object
		{
			public Builder (Context context)
			{
			}

			public Builder SetAutoCancel (bool autoCancel)
			{
				return this;
			}

			public Builder SetColor (int argb)
			{
				return this;
			}

			public Builder SetContent (RemoteViews views)
			{
				return this;
			}

			public Builder SetContentIntent (PendingIntent intent)
			{
				return this;
			}

			public Builder SetContentText (string text)
			{
				return this;
			}

			public Builder SetContentTitle (string title)
			{
				return this;
			}

			public Builder SetLargeIcon (Bitmap icon)
			{
				return this;
			}

			public Builder SetSmallIcon (int icon)
			{
				return this;
			}

			public Builder SetSound (Android.Net.Uri sound)
			{
				return this;
			}

			public Builder SetStyle (Style style)
			{
				return this;
			}

			public Builder SetTicker (string tickerText)
			{
				return this;
			}

			public Builder SetWhen (long when)
			{
				return this;
			}

			public Notification Build ()
			{
				return new Notification ();
			}
		}
	}
}

namespace Android.Support.V4.Content
{
	public abstract class WakefulBroadcastReceiver : BroadcastReceiver
	{
		/// <summary>
		/// No service is started here: answers null, as Android does for a service it cannot start.
		/// </summary>
		public static ComponentName StartWakefulService (Context context, Intent intent)
		{
			return null;
		}

		public static bool CompleteWakefulIntent (Intent intent)
		{
			return false;
		}
	}
}

namespace Android.Support.V7.App
{
	public class NotificationCompat : V4.App.NotificationCompat
	{
		public new class Builder : V4.App.NotificationCompat.Builder
		{
			public Builder (Context context) : base (context)
			{
			}
		}
	}
}
