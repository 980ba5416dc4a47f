// Stand-in for the Xamarin.Android host (Mono.Android): android.telephony. The stand-in device has no SIM.
namespace Android.Telephony
{
	public class TelephonyManager : Java.Lang.Object
	{
		internal TelephonyManager ()
		{
		}

		public string NetworkOperatorName {
			get { return string.Empty; }
		}
	}
}
