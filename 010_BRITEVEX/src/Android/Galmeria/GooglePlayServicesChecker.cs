/*
 * Checks whether Google Play services can be used for the given activity and returns true only
 * when the check reports success. On any other result it logs the code and returns false. For an
 * error the user can fix, it shows the platform's resolution dialog, or a plain alert if that
 * dialog throws. Errors the user can't fix are only logged.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Util;

namespace BRITEVEX.Android.Galmeria
{
	public static class GooglePlayServicesChecker
	{
		/// <summary>
		/// Request code passed to the error dialog, so the activity can tell which request a
		/// returned result belongs to.
		/// </summary>
		const int PLAY_SERVICES_RESOLUTION_REQUEST = 9000;

		public static bool CheckPlayServices(Activity activity)
		{
			int resultCode = GooglePlayServicesUtil.IsGooglePlayServicesAvailable(activity);

			if (resultCode != ConnectionResult.Success)
			{
				Log.Warn("Renvatra", "GooglePlayServicesUtil.IsGooglePlayServicesAvailable resultCode = {0}.", resultCode);
				if (GooglePlayServicesUtil.IsUserRecoverableError(resultCode))
				{
					try
					{
						GooglePlayServicesUtil.GetErrorDialog(resultCode, activity, PLAY_SERVICES_RESOLUTION_REQUEST).Show();
					}
					catch(Exception ex)
					{
						Log.Error("Renvatra", "Failed to show GooglePlayServicesUtil.GetErrorDialog with exception: {0}.", ex);

						Log.Info("Renvatra", "Showing generic error message.");
						var builder = new AlertDialog.Builder(activity);
						builder.SetMessage("Something went wrong. Please make sure that you have the Play Store installed, that you are connected to the internet and date/time is set properly.");
						builder.SetCancelable(true);
						// The empty handler only closes the alert; the method has already chosen
						// to return false.
						builder.SetPositiveButton("OK", (object sender, DialogClickEventArgs e) => { });
						var alert = builder.Create();
						alert.Show();
					}
				}
				else
				{
					Log.Info("Renvatra", "This device is not supported.");   
				}
				return false;
			}
			return true;
		}
	}
}
