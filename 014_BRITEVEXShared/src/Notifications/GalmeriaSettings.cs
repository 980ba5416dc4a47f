/*
 * Reads the SDK key, secret key and inbox flag once from dynamic config at construction, and takes
 * the notifications-enabled setting property from the app settings.
 */
using DynamicConfig;
using BRITEVEX.Shared.Settings;

namespace BRITEVEX.Shared.Notifications
{
	public class GalmeriaSettings
	{
		public readonly string SdkKey;
		public readonly string SecretKey;

		public readonly bool IsInboxEnabled;
		public readonly SettingProperty<bool> NotificationsEnabled;

		public GalmeriaSettings(AppSettings settings, IDynamicConfig dynamicConfig)
		{
			SdkKey = dynamicConfig.Get<string>("push_notifications:galmeria_sdk_key");
			SecretKey = dynamicConfig.Get<string>("push_notifications:galmeria_secret_key");
			IsInboxEnabled = dynamicConfig.Get<bool>("push_notifications:galmeria_inbox_enabled");
			// The property object is shared, not its current value, so readers see whatever the
			// app setting holds when they check it.
			NotificationsEnabled = settings.NotificationsEnabled;
		}
	}
}
