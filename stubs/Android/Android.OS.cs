// Stand-in for the Xamarin.Android host (Mono.Android): android.os as the project's code calls it.
// Bundle holds its values in memory; Build describes the stand-in device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Runtime;
using Java.Lang;

namespace Android.OS
{
	public enum BuildVersionCodes
	{
		Honeycomb = 11,
		HoneycombMr2 = 13,
		IceCreamSandwich = 14,
		JellyBean = 16,
		JellyBeanMr1 = 17,
		JellyBeanMr2 = 18,
		Kitkat = 19,
		Lollipop = 21,
	}

	/// <summary>
	/// The stand-in device: the newest system the code knows of, with no maker or serial.
	/// </summary>
	public static class Build
	{
		public const string Unknown = "unknown";

		public static string Manufacturer {
			get { return Unknown; }
		}

		public static string Model {
			get { return Unknown; }
		}

		public static string Serial {
			get { return Unknown; }
		}

		public static class VERSION
		{
			public static string Release {
				get { return "5.0"; }
			}

			public static BuildVersionCodes SdkInt {
				get { return BuildVersionCodes.Lollipop; }
			}
		}
	}

	public interface IParcelable : IJavaObject
	{
	}

	public interface IBinder : IJavaObject
	{
	}

	public sealed class Bundle : Java.Lang.Object, IParcelable
	{
		readonly Dictionary<string, Java.Lang.Object> _values = new Dictionary<string, Java.Lang.Object> ();

		public Bundle ()
		{
		}

		public Bundle (Bundle b)
		{
			PutAll (b);
		}

		internal void PutAll (Bundle b)
		{
			foreach (var pair in b._values)
				_values [pair.Key] = pair.Value;
		}

		public ICollection<string> KeySet ()
		{
			return _values.Keys.ToList ();
		}

		public bool ContainsKey (string key)
		{
			return _values.ContainsKey (key);
		}

		public Java.Lang.Object Get (string key)
		{
			Java.Lang.Object value;
			_values.TryGetValue (key, out value);
			return value;
		}

		public void PutString (string key, string value)
		{
			_values [key] = value;
		}

		public string GetString (string key)
		{
			var value = Get (key);
			return value == null ? null : value.ToString ();
		}

		public void PutInt (string key, int value)
		{
			_values [key] = new Integer (value);
		}

		public int GetInt (string key)
		{
			return GetInt (key, 0);
		}

		public int GetInt (string key, int defaultValue)
		{
			var value = Get (key) as Integer;
			return value == null ? defaultValue : value.IntValue ();
		}

		internal void PutLong (string key, long value)
		{
			_values [key] = new Long (value);
		}

		public void PutBoolean (string key, bool value)
		{
			_values [key] = new Java.Lang.Boolean (value);
		}

		public void PutDouble (string key, double value)
		{
			_values [key] = new Java.Lang.Double (value);
		}

		public void PutStringArrayList (string key, IList<string> value)
		{
			_values [key] = value == null ? null : new Java.Util.ArrayList (value.Select (s => (Java.Lang.Object) s));
		}

		public void PutParcelable (string key, IParcelable value)
		{
			_values [key] = (Java.Lang.Object) value;
		}

		public IParcelable GetParcelable (string key)
		{
			return Get (key) as IParcelable;
		}

		public override string ToString ()
		{
			return "Bundle[{" + string.Join (", ", _values.Select (p => p.Key + "=" + p.Value)) + "}]";
		}
	}

	public sealed class Looper : Java.Lang.Object
	{
		static readonly Looper _mainLooper = new Looper ();

		Looper ()
		{
		}

		public static Looper MainLooper {
			get { return _mainLooper; }
		}
	}

	/// <summary>
	/// Runs posted work after its delay. There is no message loop here, so the work runs on a
	/// pool thread; work removed before its time does not run.
	/// </summary>
	public class Handler : Java.Lang.Object
	{
		readonly List<KeyValuePair<IRunnable, CancellationTokenSource>> _pending = new List<KeyValuePair<IRunnable, CancellationTokenSource>> ();

		public Handler ()
		{
		}

		public Handler (Looper looper)
		{
		}

		public bool PostDelayed (IRunnable r, long delayMillis)
		{
			var entry = new KeyValuePair<IRunnable, CancellationTokenSource> (r, new CancellationTokenSource ());
			lock (_pending)
				_pending.Add (entry);
			Task.Delay (TimeSpan.FromMilliseconds (delayMillis), entry.Value.Token).ContinueWith (t => {
				lock (_pending)
					_pending.Remove (entry);
				r.Run ();
			}, entry.Value.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
			return true;
		}

		public void RemoveCallbacks (IRunnable r)
		{
			lock (_pending) {
				foreach (var entry in _pending.Where (e => e.Key == r).ToList ()) {
					entry.Value.Cancel ();
					_pending.Remove (entry);
				}
			}
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				lock (_pending) {
					foreach (var entry in _pending)
						entry.Value.Cancel ();
					_pending.Clear ();
				}
			}
			base.Dispose (disposing);
		}
	}

	public class Vibrator : Java.Lang.Object
	{
		internal Vibrator ()
		{
		}

		/// <summary>
		/// The stand-in device has no vibration motor.
		/// </summary>
		public bool HasVibrator {
			get { return false; }
		}

		public void Vibrate (long milliseconds)
		{
		}

		public void Cancel ()
		{
		}
	}

	/// <summary>
	/// Runs DoInBackground on a pool thread and then hands its result to OnPostExecute.
	/// </summary>
	[Register ("android/os/AsyncTask", DoNotGenerateAcw = true)]
	public abstract class AsyncTask : Java.Lang.Object
	{
		protected AsyncTask ()
		{
		}

		protected AsyncTask (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		protected abstract Java.Lang.Object DoInBackground (params Java.Lang.Object[] native_parms);

		protected virtual void OnPostExecute (Java.Lang.Object result)
		{
		}

		public AsyncTask Execute (params Java.Lang.Object[] @params)
		{
			Task.Run (() => OnPostExecute (DoInBackground (@params)));
			return this;
		}
	}
}
