// Stand-in for the Xamarin.Android host (Mono.Android): android.app as the project's code calls it.
// The lifecycle methods are plain virtual methods; the host drives them through Instrumentation in
// Android's order. Nothing is shown on a screen here.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		Ok = -1,
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public LaunchMode LaunchMode { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ApplicationAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ServiceAttribute : Attribute
	{
		public string Name { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute (string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; }
		public string[] Categories { get; set; }
		public string DataScheme { get; set; }
		public int Priority { get; set; }
	}

	public class Application : ContextWrapper
	{
		static Application _current;
		readonly List<IActivityLifecycleCallbacks> _lifecycleCallbacks = new List<IActivityLifecycleCallbacks> ();

		/// <summary>
		/// The one Application of the process: the one made last, or a plain one if the host made none.
		/// </summary>
		public Application ()
		{
			_current = this;
		}

		public Application (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
			_current = this;
		}

		public static Context Context {
			get { return _current ?? new Application (); }
		}

		public override Context ApplicationContext {
			get { return this; }
		}

		public virtual void OnCreate ()
		{
		}

		public void RegisterActivityLifecycleCallbacks (IActivityLifecycleCallbacks callback)
		{
			lock (_lifecycleCallbacks)
				_lifecycleCallbacks.Add (callback);
		}

		internal void DispatchActivityEvent (Action<IActivityLifecycleCallbacks> dispatch)
		{
			IActivityLifecycleCallbacks[] callbacks;
			lock (_lifecycleCallbacks)
				callbacks = _lifecycleCallbacks.ToArray ();
			foreach (var callback in callbacks)
				dispatch (callback);
		}

		public interface IActivityLifecycleCallbacks : IJavaObject
		{
			void OnActivityCreated (Activity activity, Bundle savedInstanceState);

			void OnActivityStarted (Activity activity);

			void OnActivityResumed (Activity activity);

			void OnActivityPaused (Activity activity);

			void OnActivityStopped (Activity activity);

			void OnActivitySaveInstanceState (Activity activity, Bundle outState);

			void OnActivityDestroyed (Activity activity);
		}
	}

	public class Activity : ContextWrapper
	{
		readonly Window _window = new Window ();

		public Activity ()
		{
		}

		public Activity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public Application Application {
			get { return (Application) ApplicationContext; }
		}

		public Intent Intent { get; set; }

		public ComponentName ComponentName {
			get { return new Intent ().SetClass (this, GetType ()).Component; }
		}

		public Window Window {
			get { return _window; }
		}

		public IWindowManager WindowManager {
			get { return _window.WindowManager; }
		}

		public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

		/// <summary>
		/// Set once the activity asked to be finished; the host then takes it down.
		/// </summary>
		public bool IsFinishing { get; private set; }

		public void SetContentView (View view)
		{
			_window.SetContentView (view);
		}

		public void TakeKeyEvents (bool get)
		{
		}

		/// <summary>
		/// The stand-in has no UI thread of its own: the action runs on the caller's thread.
		/// </summary>
		public void RunOnUiThread (Action action)
		{
			action ();
		}

		public virtual void Finish ()
		{
			IsFinishing = true;
		}

		public virtual void OnBackPressed ()
		{
			Finish ();
		}

		/// <summary>
		/// The intent sender's activity belongs to another app, and no other app runs here.
		/// </summary>
		public virtual void StartIntentSenderForResult (IntentSender intent, int requestCode, Intent fillInIntent, ActivityFlags flagsMask, ActivityFlags flagsValues, int extraFlags)
		{
			throw new ActivityNotFoundException ("No Activity found to handle " + intent.Intent);
		}

		public virtual bool OnTouchEvent (MotionEvent e)
		{
			return false;
		}

		public virtual void OnWindowFocusChanged (bool hasFocus)
		{
		}

		protected virtual void OnCreate (Bundle savedInstanceState)
		{
			Application.DispatchActivityEvent (c => c.OnActivityCreated (this, savedInstanceState));
		}

		protected virtual void OnStart ()
		{
			Application.DispatchActivityEvent (c => c.OnActivityStarted (this));
		}

		protected virtual void OnResume ()
		{
			Application.DispatchActivityEvent (c => c.OnActivityResumed (this));
		}

		protected virtual void OnPause ()
		{
			Application.DispatchActivityEvent (c => c.OnActivityPaused (this));
		}

		protected virtual void OnStop ()
		{
			Application.DispatchActivityEvent (c => c.OnActivityStopped (this));
		}

		protected virtual void OnDestroy ()
		{
			Application.DispatchActivityEvent (c => c.OnActivityDestroyed (this));
		}

		protected virtual void OnSaveInstanceState (Bundle outState)
		{
			Application.DispatchActivityEvent (c => c.OnActivitySaveInstanceState (this, outState));
		}

		protected virtual void OnNewIntent (Intent intent)
		{
		}

		protected virtual void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
		}

		internal void PerformCreate (Bundle savedInstanceState) { OnCreate (savedInstanceState); }
		internal void PerformStart () { OnStart (); }
		internal void PerformResume () { OnResume (); }
		internal void PerformPause () { OnPause (); }
		internal void PerformStop () { OnStop (); }
		internal void PerformDestroy () { OnDestroy (); }
		internal void PerformNewIntent (Intent intent) { OnNewIntent (intent); }
	}

	/// <summary>
	/// What the system does to an activity, for the host to call in Android's order.
	/// </summary>
	public class Instrumentation : Java.Lang.Object
	{
		public virtual void CallActivityOnCreate (Activity activity, Bundle icicle)
		{
			activity.PerformCreate (icicle);
		}

		public virtual void CallActivityOnStart (Activity activity)
		{
			activity.PerformStart ();
		}

		public virtual void CallActivityOnResume (Activity activity)
		{
			activity.PerformResume ();
		}

		public virtual void CallActivityOnPause (Activity activity)
		{
			activity.PerformPause ();
		}

		public virtual void CallActivityOnStop (Activity activity)
		{
			activity.PerformStop ();
		}

		public virtual void CallActivityOnDestroy (Activity activity)
		{
			activity.PerformDestroy ();
		}

		public virtual void CallActivityOnNewIntent (Activity activity, Intent intent)
		{
			activity.Intent = intent;
			activity.PerformNewIntent (intent);
		}
	}

	public abstract class Service : ContextWrapper
	{
	}

	public abstract class IntentService : Service
	{
		protected IntentService ()
		{
		}

		protected IntentService (string name)
		{
		}

		protected abstract void OnHandleIntent (Intent intent);
	}

	[Flags]
	public enum PendingIntentFlags
	{
		UpdateCurrent = 0x08000000,
		CancelCurrent = 0x10000000,
	}

	public sealed class IntentSender : Java.Lang.Object
	{
		internal IntentSender (Intent intent)
		{
			Intent = intent;
		}

		internal Intent Intent { get; }
	}

	/// <summary>
	/// Two pending intents are the same, as on Android, when their request codes are and their
	/// intents are for intent resolution (Intent.FilterEquals); extras don't count.
	/// </summary>
	public sealed class PendingIntent : Java.Lang.Object, IParcelable
	{
		readonly int _requestCode;
		readonly Intent _intent;

		PendingIntent (int requestCode, Intent intent)
		{
			_requestCode = requestCode;
			_intent = intent;
		}

		public IntentSender IntentSender {
			get { return new IntentSender (_intent); }
		}

		public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return new PendingIntent (requestCode, intent);
		}

		public static PendingIntent GetService (Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return new PendingIntent (requestCode, intent);
		}

		public override bool Equals (object obj)
		{
			var other = obj as PendingIntent;
			return other != null && _requestCode == other._requestCode && _intent.FilterEquals (other._intent);
		}

		public override int GetHashCode ()
		{
			return HashCode.Combine (_requestCode, _intent.FilterHashCode ());
		}
	}

	public enum AlarmType
	{
		Rtc = 1,
	}

	/// <summary>
	/// Alarms are kept but never go off: the stand-in host does not outlive the run.
	/// </summary>
	public class AlarmManager : Java.Lang.Object
	{
		readonly Dictionary<PendingIntent, long> _alarms = new Dictionary<PendingIntent, long> ();

		internal AlarmManager ()
		{
		}

		public void Set (AlarmType type, long triggerAtMillis, PendingIntent operation)
		{
			lock (_alarms)
				_alarms [operation] = triggerAtMillis;
		}

		public void Cancel (PendingIntent operation)
		{
			lock (_alarms)
				_alarms.Remove (operation);
		}

		/// <summary>
		/// How many alarms are set: Android shows them to its own tools only, this to the tests.
		/// </summary>
		internal int Count {
			get {
				lock (_alarms)
					return _alarms.Count;
			}
		}
	}

	[Flags]
	public enum NotificationDefaults
	{
		Sound = 1,
		Vibrate = 2,
	}

	public class Notification : Java.Lang.Object, IParcelable
	{
		public NotificationDefaults Defaults { get; set; }

		public int Number { get; set; }

		public void SetLatestEventInfo (Context context, string contentTitle, string contentText, PendingIntent contentIntent)
		{
		}
	}

	/// <summary>
	/// There is no status bar here: notifications are accepted and shown nowhere.
	/// </summary>
	public class NotificationManager : Java.Lang.Object
	{
		internal NotificationManager ()
		{
		}

		public void Notify (int id, Notification notification)
		{
		}

		public void CancelAll ()
		{
		}
	}

	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		public void Show ()
		{
		}
	}

	public class AlertDialog : Dialog
	{
		public class Builder : Java.Lang.Object
		{
			public Builder (Context context)
			{
			}

			public Builder SetMessage (string message)
			{
				return this;
			}

			public Builder SetCancelable (bool cancelable)
			{
				return this;
			}

			public Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler)
			{
				return this;
			}

			public Builder SetPositiveButton (string text, IDialogInterfaceOnClickListener listener)
			{
				return this;
			}

			public Builder SetNegativeButton (string text, IDialogInterfaceOnClickListener listener)
			{
				return this;
			}

			public Builder SetOnCancelListener (IDialogInterfaceOnCancelListener listener)
			{
				return this;
			}

			public AlertDialog Create ()
			{
				return new AlertDialog ();
			}
		}
	}
}
