// Stand-in for the Xamarin.Android host (Mono.Android): java.math's BigDecimal.
using System.Globalization;
using Android.Runtime;

namespace Java.Math
{
	[Register ("java/math/BigDecimal", DoNotGenerateAcw = true)]
	public class BigDecimal : Java.Lang.Number
	{
		readonly double _value;

		public BigDecimal (double val)
		{
			_value = val;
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
}
