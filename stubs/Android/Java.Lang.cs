// Stand-in for the Xamarin.Android host (Mono.Android): java.lang as the project's code calls it.
// Objects made in .NET are their own Java peers; Java boxes hold plain values.
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.Runtime;

namespace Java.Lang
{
	public class Object : IJavaObject, IDisposable
	{
		static long _lastHandle;
		IntPtr _handle;

		/// <summary>
		/// A peer made in .NET gets a handle of its own, as it would get its Java object on a device.
		/// </summary>
		public Object ()
		{
			_handle = new IntPtr (Interlocked.Increment (ref _lastHandle));
		}

		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
			_handle = handle;
		}

		public IntPtr Handle {
			get { return _handle; }
		}

		protected virtual IntPtr ThresholdClass {
			get { return IntPtr.Zero; }
		}

		protected virtual Type ThresholdType {
			get { return GetType (); }
		}

		protected void SetHandle (IntPtr value, JniHandleOwnership transfer)
		{
			_handle = value;
		}

		/// <summary>
		/// Wraps a handle that Java handed over. Java hands over nothing here, so a call that answers
		/// a class answers an empty object of it (all its fields unset), as a library that has
		/// registered and delivered nothing would; one that answers an interface or an abstract class
		/// answers null.
		/// </summary>
		public static T GetObject<T> (IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return typeof (T).IsAbstract ? null : (T) RuntimeHelpers.GetUninitializedObject (typeof (T));
		}

		public static T GetObject<T> (IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return GetObject<T> (handle, transfer);
		}

		public void Dispose ()
		{
			Dispose (true);
			_handle = IntPtr.Zero;
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
		}

		public static implicit operator Object (bool value)
		{
			return new Boolean (value);
		}

		public static implicit operator Object (long value)
		{
			return new Long (value);
		}

		public static implicit operator Object (string value)
		{
			return value == null ? null : new String (value);
		}

		public static explicit operator int (Object value)
		{
			return ((Number) value).IntValue ();
		}

		public static explicit operator string (Object value)
		{
			return value == null ? null : value.ToString ();
		}
	}

	[Register ("java/lang/Runnable", "", "Java.Lang.IRunnableInvoker")]
	public interface IRunnable : IJavaObject
	{
		void Run ();
	}

	public sealed class Runnable : Object, IRunnable
	{
		readonly Action _handler;

		public Runnable (Action handler)
		{
			_handler = handler;
		}

		public void Run ()
		{
			_handler ();
		}
	}

	public interface ICharSequence : IJavaObject
	{
	}

	public sealed class String : Object, ICharSequence
	{
		readonly string _value;

		public String (string value)
		{
			_value = value;
		}

		public override string ToString ()
		{
			return _value;
		}
	}

	public abstract class Number : Object
	{
		public abstract int IntValue ();

		public abstract long LongValue ();
	}

	public sealed class Integer : Number
	{
		readonly int _value;

		public Integer (int value)
		{
			_value = value;
		}

		public override int IntValue ()
		{
			return _value;
		}

		public override long LongValue ()
		{
			return _value;
		}

		public override string ToString ()
		{
			return _value.ToString (CultureInfo.InvariantCulture);
		}
	}

	public sealed class Long : Number
	{
		readonly long _value;

		public Long (long value)
		{
			_value = value;
		}

		public static Long ValueOf (long l)
		{
			return new Long (l);
		}

		public static string ToString (long l)
		{
			return l.ToString (CultureInfo.InvariantCulture);
		}

		public override int IntValue ()
		{
			return unchecked ((int) _value);
		}

		public override long LongValue ()
		{
			return _value;
		}

		public override string ToString ()
		{
			return ToString (_value);
		}
	}

	public sealed class Double : Number
	{
		readonly double _value;

		public Double (double value)
		{
			_value = value;
		}

		public override int IntValue ()
		{
			return (int) _value;
		}

		public override long LongValue ()
		{
			return (long) _value;
		}

		public override string ToString ()
		{
			return _value.ToString ("R", CultureInfo.InvariantCulture);
		}
	}

	public sealed class Float : Number
	{
		readonly float _value;

		public Float (float value)
		{
			_value = value;
		}

		public override int IntValue ()
		{
			return (int) _value;
		}

		public override long LongValue ()
		{
			return (long) _value;
		}

		public override string ToString ()
		{
			return _value.ToString ("R", CultureInfo.InvariantCulture);
		}
	}

	public sealed class Boolean : Object
	{
		readonly bool _value;

		public Boolean (bool value)
		{
			_value = value;
		}

		public bool BooleanValue ()
		{
			return _value;
		}

		public override string ToString ()
		{
			return _value ? "true" : "false";
		}
	}

	public sealed class Void : Object
	{
		Void ()
		{
		}
	}

	public abstract class Enum : Object
	{
		protected Enum (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}

	public static class JavaSystem
	{
		public static long CurrentTimeMillis ()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds ();
		}

		/// <summary>
		/// No system property is set on the stand-in device.
		/// </summary>
		public static string GetProperty (string key)
		{
			return null;
		}
	}

	public class Throwable : System.Exception, IJavaObject
	{
		public Throwable (string message) : base (message)
		{
		}

		public IntPtr Handle {
			get { return IntPtr.Zero; }
		}

		public void Dispose ()
		{
		}
	}

	public class Exception : Throwable
	{
		public Exception (string message) : base (message)
		{
		}
	}

	public class RuntimeException : Exception
	{
		public RuntimeException (string message) : base (message)
		{
		}
	}
}
