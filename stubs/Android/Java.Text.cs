// Stand-in for the Xamarin.Android host (Mono.Android): java.text.
using Android.Runtime;

namespace Java.Text
{
	[Register ("java/text/SimpleDateFormat", DoNotGenerateAcw = true)]
	public class SimpleDateFormat : Java.Lang.Object
	{
	}
}
