// Stand-in for the Google Play services binding (Android.Gms.Common), which no registry serves.
// This machine has no Google Play services, so they are reported missing; the user could install
// them, so the error counts as recoverable and its dialog can be shown.
using Android.App;
using Android.Content;

namespace Android.Gms.Common
{
	public static class ConnectionResult
	{
		public const int Success = 0;
		public const int ServiceMissing = 1;
	}

	public static class GooglePlayServicesUtil
	{
		public static int IsGooglePlayServicesAvailable (Context context)
		{
			return ConnectionResult.ServiceMissing;
		}

		public static bool IsUserRecoverableError (int errorCode)
		{
			return errorCode == ConnectionResult.ServiceMissing;
		}

		public static Dialog GetErrorDialog (int errorCode, Activity activity, int requestCode)
		{
			return new AlertDialog.Builder (activity).SetMessage ("Google Play services are missing.").SetCancelable (true).Create ();
		}
	}
}
