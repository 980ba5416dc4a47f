// Stand-in for the Xamarin.Android host (Mono.Android): java.util as the project's code calls it.
// The collections and dates hold plain values in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Java.Util
{
	[Register ("java/util/ArrayList", DoNotGenerateAcw = true)]
	public class ArrayList : Java.Lang.Object
	{
		readonly List<Java.Lang.Object> _items;

		public ArrayList ()
		{
			_items = new List<Java.Lang.Object> ();
		}

		public ArrayList (IEnumerable<Java.Lang.Object> items)
		{
			_items = new List<Java.Lang.Object> (items);
		}

		public virtual int Size ()
		{
			return _items.Count;
		}

		public virtual Java.Lang.Object Get (int index)
		{
			return _items [index];
		}

		public override string ToString ()
		{
			return "[" + string.Join (", ", _items) + "]";
		}
	}

	/// <summary>
	/// Keeps its items in their natural order; Peek gives the least.
	/// </summary>
	[Register ("java/util/PriorityQueue", DoNotGenerateAcw = true)]
	public class PriorityQueue : Java.Lang.Object
	{
		readonly List<Java.Lang.Object> _items = new List<Java.Lang.Object> ();

		public virtual int Size ()
		{
			return _items.Count;
		}

		public virtual Java.Lang.Object Peek ()
		{
			return _items.FirstOrDefault ();
		}
	}

	[Register ("java/util/Date", DoNotGenerateAcw = true)]
	public class Date : Java.Lang.Object
	{
		readonly long _time;

		public Date ()
			: this (Java.Lang.JavaSystem.CurrentTimeMillis ())
		{
		}

		public Date (long milliseconds)
		{
			_time = milliseconds;
		}

		public virtual long Time {
			get { return _time; }
		}

		public virtual bool After (Date when)
		{
			return _time > when.Time;
		}
	}

	public enum CalendarField
	{
		Millisecond = 14,
	}

	[Register ("java/util/Calendar", DoNotGenerateAcw = true)]
	public class Calendar : Java.Lang.Object
	{
		long _timeInMillis = Java.Lang.JavaSystem.CurrentTimeMillis ();

		Calendar ()
		{
		}

		/// <summary>
		/// A calendar set to the current time.
		/// </summary>
		public static Calendar Instance {
			get { return new Calendar (); }
		}

		public virtual long TimeInMillis {
			get { return _timeInMillis; }
			set { _timeInMillis = value; }
		}

		public virtual void Add (CalendarField field, int value)
		{
			switch (field) {
			case CalendarField.Millisecond:
				_timeInMillis += value;
				break;
			default:
				throw new ArgumentException ("Unsupported field " + field, nameof (field));
			}
		}
	}

	[Register ("java/util/Currency", DoNotGenerateAcw = true)]
	public sealed class Currency : Java.Lang.Object
	{
		readonly string _currencyCode;

		Currency (string currencyCode)
		{
			_currencyCode = currencyCode;
		}

		/// <summary>
		/// Takes an ISO 4217 code, three capital letters, as Java does.
		/// </summary>
		public static Currency GetInstance (string currencyCode)
		{
			if (currencyCode == null)
				throw new ArgumentNullException (nameof (currencyCode));
			if (currencyCode.Length != 3 || !currencyCode.All (c => c >= 'A' && c <= 'Z'))
				throw new ArgumentException ("Not an ISO 4217 currency code: " + currencyCode);
			return new Currency (currencyCode);
		}

		public override string ToString ()
		{
			return _currencyCode;
		}
	}
}
