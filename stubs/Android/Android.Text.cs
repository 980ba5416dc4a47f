// Stand-in for the Xamarin.Android host (Mono.Android): android.text's editable text.
using System;
using System.Text;
using Android.Runtime;

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		ClassText = 0x1,
		ClassNumber = 0x2,
		TextVariationEmailAddress = 0x20,
		TextVariationPassword = 0x80,
	}

	public interface ISpannable : IJavaObject
	{
	}

	public interface IEditable : ISpannable
	{
		IEditable Append (string text);

		IEditable Append (char text);

		void Clear ();

		IEditable Delete (int st, int en);

		int Length ();
	}

	public class SpannableStringBuilder : Java.Lang.Object, IEditable
	{
		readonly StringBuilder _text = new StringBuilder ();

		internal int Selection { get; set; }

		public IEditable Append (string text)
		{
			_text.Append (text);
			return this;
		}

		public IEditable Append (char text)
		{
			_text.Append (text);
			return this;
		}

		public void Clear ()
		{
			_text.Clear ();
			Selection = 0;
		}

		public IEditable Delete (int st, int en)
		{
			_text.Remove (st, en - st);
			Selection = Math.Min (Selection, _text.Length);
			return this;
		}

		public int Length ()
		{
			return _text.Length;
		}

		public override string ToString ()
		{
			return _text.ToString ();
		}
	}

	public static class Selection
	{
		/// <summary>
		/// Puts the caret at index, which must lie within the text.
		/// </summary>
		public static void SetSelection (ISpannable text, int index)
		{
			var builder = text as SpannableStringBuilder;
			if (builder == null)
				return;
			if (index < 0 || index > builder.Length ())
				throw new IndexOutOfRangeException ("setSelection " + index + " is out of bounds for length " + builder.Length ());
			builder.Selection = index;
		}
	}
}
