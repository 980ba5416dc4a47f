// Stand-in for the Xamarin.Android host (Mono.Android): android.provider's system settings.
// No setting is stored on the stand-in device, so each read answers its default.
using Android.Content;

namespace Android.Provider
{
	public static class Settings
	{
		public static class System
		{
			public static int GetInt (ContentResolver cr, string name, int def)
			{
				return def;
			}

			public static Android.Net.Uri GetUriFor (string name)
			{
				return Android.Net.Uri.Parse ("content://settings/system/" + name);
			}
		}

		public static class Secure
		{
			public const string AndroidId = "android_id";

			public static string GetString (ContentResolver resolver, string name)
			{
				return null;
			}
		}
	}
}
