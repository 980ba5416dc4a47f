// Stand-in for the Xamarin.Android host (Mono.Android): android.util. The device log (logcat) is
// the process's standard error, one "priority/tag: message" line per entry.
using System;

namespace Android.Util
{
	public enum LogPriority
	{
		Verbose = 2,
		Debug = 3,
		Info = 4,
		Warn = 5,
		Error = 6,
		Assert = 7,
	}

	public class AndroidException : Java.Lang.Exception
	{
		public AndroidException (string message) : base (message)
		{
		}
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public int HeightPixels;
		public int WidthPixels;
	}

	public static class Log
	{
		static readonly string[] Letters = { null, null, "V", "D", "I", "W", "E", "A" };

		public static int WriteLine (LogPriority priority, string tag, string msg)
		{
			var line = Letters [(int) priority] + "/" + tag + ": " + msg;
			Console.Error.WriteLine (line);
			return line.Length;
		}

		public static int Verbose (string tag, string msg)
		{
			return WriteLine (LogPriority.Verbose, tag, msg);
		}

		public static int Debug (string tag, string msg)
		{
			return WriteLine (LogPriority.Debug, tag, msg);
		}

		public static int Info (string tag, string msg)
		{
			return WriteLine (LogPriority.Info, tag, msg);
		}

		public static int Warn (string tag, string msg)
		{
			return WriteLine (LogPriority.Warn, tag, msg);
		}

		public static int Warn (string tag, string format, params object[] args)
		{
			return Warn (tag, string.Format (format, args));
		}

		public static int Error (string tag, string msg)
		{
			return WriteLine (LogPriority.Error, tag, msg);
		}

		public static int Error (string tag, string format, params object[] args)
		{
			return Error (tag, string.Format (format, args));
		}
	}
}
