// Stand-in for the Xamarin.Android host (Mono.Android): android.content as the project's code calls it.
// One process-wide context holds what Android keeps per app: system services, shared preferences
// (committed in memory), registered receivers and the app's folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
	public enum FileCreationMode
	{
		Private = 0,
	}

	[Flags]
	public enum ActivityFlags
	{
		SingleTop = 0x20000000,
		NewTask = 0x10000000,
		ClearTop = 0x04000000,
	}

	[Flags]
	public enum Bind
	{
		AutoCreate = 1,
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public bool Exported { get; set; }
		public string Name { get; set; }
		public string Permission { get; set; }
	}

	public class Context : Java.Lang.Object
	{
		public const string AlarmService = "alarm";
		public const string AudioService = "audio";
		internal const string InputMethodService = "input_method";
		public const string NotificationService = "notification";
		public const string SensorService = "sensor";
		public const string TelephonyService = "phone";
		public const string VibratorService = "vibrator";

		static readonly Dictionary<string, Java.Lang.Object> _services = new Dictionary<string, Java.Lang.Object> ();
		static readonly Dictionary<string, SharedPreferences> _preferences = new Dictionary<string, SharedPreferences> ();
		static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> _receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>> ();
		static readonly PackageManager _packageManager = new PackageManager ();
		static readonly Resources _resources = new Resources ();
		static readonly ContentResolver _contentResolver = new ContentResolver ();

		protected Context ()
		{
		}

		protected Context (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// With no manifest, the package is named after the app's assembly, as Xamarin.Android names it by default.
		/// </summary>
		public virtual string PackageName {
			get { return (Assembly.GetEntryAssembly () ?? typeof (Context).Assembly).GetName ().Name.ToLowerInvariant (); }
		}

		public virtual Context ApplicationContext {
			get { return Application.Context; }
		}

		public virtual PackageManager PackageManager {
			get { return _packageManager; }
		}

		public virtual Resources Resources {
			get { return _resources; }
		}

		public virtual ContentResolver ContentResolver {
			get { return _contentResolver; }
		}

		/// <summary>
		/// The app's private folder on this machine: the user's application data folder, under the package name.
		/// </summary>
		internal string DataDir {
			get { return Path.Combine (System.Environment.GetFolderPath (System.Environment.SpecialFolder.ApplicationData), PackageName); }
		}

		public virtual Java.IO.File FilesDir {
			get { return MakeDir (Path.Combine (DataDir, "files")); }
		}

		public virtual Java.IO.File CacheDir {
			get { return MakeDir (Path.Combine (DataDir, "cache")); }
		}

		public virtual Java.IO.File ExternalCacheDir {
			get { return MakeDir (Path.Combine (DataDir, "external", "cache")); }
		}

		public virtual Java.IO.File GetExternalFilesDir (string type)
		{
			return MakeDir (Path.Combine (DataDir, "external", "files", type ?? string.Empty));
		}

		static Java.IO.File MakeDir (string path)
		{
			Directory.CreateDirectory (path);
			return new Java.IO.File (path);
		}

		public virtual Java.Lang.Object GetSystemService (string name)
		{
			lock (_services) {
				Java.Lang.Object service;
				if (!_services.TryGetValue (name, out service)) {
					service = CreateSystemService (name);
					if (service != null)
						_services [name] = service;
				}
				return service;
			}
		}

		static Java.Lang.Object CreateSystemService (string name)
		{
			switch (name) {
			case AlarmService:
				return new AlarmManager ();
			case AudioService:
				return new Media.AudioManager ();
			case InputMethodService:
				return new Views.InputMethods.InputMethodManager ();
			case NotificationService:
				return new NotificationManager ();
			case SensorService:
				return new Hardware.SensorManager ();
			case TelephonyService:
				return new Telephony.TelephonyManager ();
			case VibratorService:
				return new Vibrator ();
			default:
				return null;
			}
		}

		public virtual ISharedPreferences GetSharedPreferences (string name, FileCreationMode mode)
		{
			lock (_preferences) {
				SharedPreferences preferences;
				if (!_preferences.TryGetValue (name, out preferences))
					_preferences [name] = preferences = new SharedPreferences ();
				return preferences;
			}
		}

		public virtual Intent RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (_receivers)
				_receivers.Add (new KeyValuePair<BroadcastReceiver, IntentFilter> (receiver, filter));
			return null;
		}

		public virtual void UnregisterReceiver (BroadcastReceiver receiver)
		{
			lock (_receivers) {
				if (_receivers.RemoveAll (r => r.Key == receiver) == 0)
					throw new ArgumentException ("Receiver not registered: " + receiver);
			}
		}

		/// <summary>
		/// Delivers the intent to the registered receivers whose filter takes its action, highest
		/// priority first, until one aborts it.
		/// </summary>
		public virtual void SendOrderedBroadcast (Intent intent, string receiverPermission)
		{
			List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers;
			lock (_receivers)
				receivers = _receivers.Where (r => r.Value.HasAction (intent.Action)).OrderByDescending (r => r.Value.Priority).ToList ();
			foreach (var receiver in receivers) {
				receiver.Key.Deliver (this, intent);
				if (receiver.Key.AbortBroadcast)
					break;
			}
		}

		public virtual void StartActivity (Intent intent)
		{
			throw new ActivityNotFoundException ("No Activity found to handle " + intent);
		}

		/// <summary>
		/// No other app's service runs on this machine, so nothing binds.
		/// </summary>
		public virtual bool BindService (Intent service, IServiceConnection conn, Bind flags)
		{
			return false;
		}

		public virtual void UnbindService (IServiceConnection conn)
		{
			throw new ArgumentException ("Service not registered: " + conn);
		}
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper ()
		{
		}

		public ContextWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public Context BaseContext {
			get { return this; }
		}
	}

	public class ActivityNotFoundException : Java.Lang.RuntimeException
	{
		public ActivityNotFoundException (string message) : base (message)
		{
		}
	}

	public interface IServiceConnection : IJavaObject
	{
		void OnServiceConnected (ComponentName name, IBinder service);

		void OnServiceDisconnected (ComponentName name);
	}

	public sealed class ComponentName : Java.Lang.Object
	{
		readonly string _package;
		readonly string _class;

		public ComponentName (string pkg, string cls)
		{
			_package = pkg;
			_class = cls;
		}

		public string ClassName {
			get { return _class; }
		}

		public override string ToString ()
		{
			return "ComponentInfo{" + _package + "/" + _class + "}";
		}
	}

	public class Intent : Java.Lang.Object, IParcelable
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
		public const string CategoryDefault = "android.intent.category.DEFAULT";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";

		Bundle _extras;

		public Intent ()
		{
		}

		public Intent (string action)
		{
			Action = action;
		}

		public Intent (string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Intent (Context packageContext, Type type)
		{
			SetClass (packageContext, type);
		}

		public string Action { get; set; }

		public Android.Net.Uri Data { get; set; }

		public string DataString {
			get { return Data == null ? null : Data.ToString (); }
		}

		string _type;
		string _package;
		ActivityFlags _flags;

		public ComponentName Component { get; set; }

		public Bundle Extras {
			get { return _extras == null ? null : new Bundle (_extras); }
		}

		Bundle ExtrasToWrite {
			get { return _extras ?? (_extras = new Bundle ()); }
		}

		public Intent SetAction (string action)
		{
			Action = action;
			return this;
		}

		public Intent SetType (string type)
		{
			_type = type;
			return this;
		}

		public Intent SetPackage (string packageName)
		{
			_package = packageName;
			return this;
		}

		public Intent SetFlags (ActivityFlags flags)
		{
			_flags = flags;
			return this;
		}

		/// <summary>
		/// A .NET component's Java name is its namespace in lower case and its type name, as Xamarin.Android names it.
		/// </summary>
		public Intent SetClass (Context packageContext, Type type)
		{
			return SetClassName (packageContext, type.Namespace.ToLowerInvariant () + "." + type.Name);
		}

		public Intent SetClassName (Context packageContext, string className)
		{
			Component = new ComponentName (packageContext.PackageName, className);
			return this;
		}

		public bool HasExtra (string name)
		{
			return _extras != null && _extras.ContainsKey (name);
		}

		public int GetIntExtra (string name, int defaultValue)
		{
			return _extras == null ? defaultValue : _extras.GetInt (name, defaultValue);
		}

		public Intent PutExtras (Bundle extras)
		{
			if (extras != null)
				ExtrasToWrite.PutAll (extras);
			return this;
		}

		public Intent PutExtra (string name, string value)
		{
			ExtrasToWrite.PutString (name, value);
			return this;
		}

		public Intent PutExtra (string name, bool value)
		{
			ExtrasToWrite.PutBoolean (name, value);
			return this;
		}

		public Intent PutExtra (string name, int value)
		{
			ExtrasToWrite.PutInt (name, value);
			return this;
		}

		public Intent PutExtra (string name, long value)
		{
			ExtrasToWrite.PutLong (name, value);
			return this;
		}

		/// <summary>
		/// Whether the two intents are the same for intent resolution: action, data, type, package
		/// and component (the intents here carry no categories); extras and flags don't count.
		/// </summary>
		public bool FilterEquals (Intent other)
		{
			return other != null && Action == other.Action && DataString == other.DataString && _type == other._type
				&& _package == other._package && Component?.ToString () == other.Component?.ToString ();
		}

		public int FilterHashCode ()
		{
			return HashCode.Combine (Action, DataString, _type, _package, Component?.ToString ());
		}

		public override string ToString ()
		{
			return "Intent { act=" + Action + " typ=" + _type + " flg=0x" + ((int) _flags).ToString ("x") + " pkg=" + _package + " cmp=" + Component + " (has extras: " + (_extras != null) + ") }";
		}
	}

	public class IntentFilter : Java.Lang.Object
	{
		readonly List<string> _actions = new List<string> ();

		public IntentFilter (string action)
		{
			_actions.Add (action);
		}

		public int Priority { get; set; }

		internal bool HasAction (string action)
		{
			return _actions.Contains (action);
		}
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive (Context context, Intent intent);

		internal bool AbortBroadcast { get; private set; }

		public void InvokeAbortBroadcast ()
		{
			AbortBroadcast = true;
		}

		public void SetResult (Result code, string data, Bundle extras)
		{
		}

		internal void Deliver (Context context, Intent intent)
		{
			AbortBroadcast = false;
			OnReceive (context, intent);
		}
	}

	public interface ISharedPreferences : IJavaObject
	{
		IDictionary<string, object> All { get; }

		bool Contains (string key);

		bool GetBoolean (string key, bool defValue);

		int GetInt (string key, int defValue);

		string GetString (string key, string defValue);

		ISharedPreferencesEditor Edit ();
	}

	public interface ISharedPreferencesEditor : IJavaObject
	{
		ISharedPreferencesEditor Clear ();

		ISharedPreferencesEditor PutBoolean (string key, bool value);

		ISharedPreferencesEditor PutString (string key, string value);

		ISharedPreferencesEditor Remove (string key);

		bool Commit ();

		void Apply ();
	}

	/// <summary>
	/// Values live in memory for the life of the process; an editor's changes land at Commit or Apply,
	/// a Clear first.
	/// </summary>
	sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		readonly Dictionary<string, object> _values = new Dictionary<string, object> ();

		public IDictionary<string, object> All {
			get {
				lock (_values)
					return new Dictionary<string, object> (_values);
			}
		}

		public bool Contains (string key)
		{
			lock (_values)
				return _values.ContainsKey (key);
		}

		T Get<T> (string key, T defValue)
		{
			lock (_values) {
				object value;
				if (!_values.TryGetValue (key, out value))
					return defValue;
				return (T) value;
			}
		}

		public bool GetBoolean (string key, bool defValue)
		{
			return Get (key, defValue);
		}

		public int GetInt (string key, int defValue)
		{
			return Get (key, defValue);
		}

		public string GetString (string key, string defValue)
		{
			return Get (key, defValue);
		}

		public ISharedPreferencesEditor Edit ()
		{
			return new Editor (this);
		}

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences _preferences;
			readonly Dictionary<string, object> _changes = new Dictionary<string, object> ();
			readonly object _removed = new object ();
			bool _clear;

			public Editor (SharedPreferences preferences)
			{
				_preferences = preferences;
			}

			public ISharedPreferencesEditor Clear ()
			{
				_clear = true;
				return this;
			}

			public ISharedPreferencesEditor PutBoolean (string key, bool value)
			{
				_changes [key] = value;
				return this;
			}

			public ISharedPreferencesEditor PutString (string key, string value)
			{
				_changes [key] = value ?? _removed;
				return this;
			}

			public ISharedPreferencesEditor Remove (string key)
			{
				_changes [key] = _removed;
				return this;
			}

			public bool Commit ()
			{
				var values = _preferences._values;
				lock (values) {
					if (_clear)
						values.Clear ();
					foreach (var change in _changes) {
						if (change.Value == _removed)
							values.Remove (change.Key);
						else
							values [change.Key] = change.Value;
					}
				}
				_clear = false;
				_changes.Clear ();
				return true;
			}

			public void Apply ()
			{
				Commit ();
			}
		}
	}

	/// <summary>
	/// The stand-in device's settings never change, so no observer is ever called.
	/// </summary>
	public class ContentResolver : Java.Lang.Object
	{
		internal ContentResolver ()
		{
		}

		public void RegisterContentObserver (Android.Net.Uri uri, bool notifyForDescendents, Database.ContentObserver observer)
		{
		}

		public void UnregisterContentObserver (Database.ContentObserver observer)
		{
		}
	}

	public interface IDialogInterface : IJavaObject
	{
	}

	public interface IDialogInterfaceOnClickListener : IJavaObject
	{
		void OnClick (IDialogInterface dialog, int which);
	}

	public interface IDialogInterfaceOnCancelListener : IJavaObject
	{
		void OnCancel (IDialogInterface dialog);
	}

	public class DialogClickEventArgs : EventArgs
	{
	}
}
