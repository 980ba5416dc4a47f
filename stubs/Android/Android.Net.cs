// Stand-in for the Xamarin.Android host (Mono.Android): android.net's Uri.
using System;

namespace Android.Net
{
	public sealed class Uri : Java.Lang.Object
	{
		readonly string _uriString;

		Uri (string uriString)
		{
			_uriString = uriString;
		}

		public static Uri Parse (string uriString)
		{
			if (uriString == null)
				throw new ArgumentNullException (nameof (uriString));
			return new Uri (uriString);
		}

		public override string ToString ()
		{
			return _uriString;
		}
	}
}
