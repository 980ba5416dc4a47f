/*
 * Reads the AppsFlyer key from dynamic config, and takes the customer user id from the app
 * settings Guid, both once at construction.
 */
using System;
using BRITEVEX.Shared.Settings;

namespace BRITEVEX.Shared.Analytics.AppsFlyer
{
    public class AppsFlyerSettings
    {
        public readonly string AppsFlyerKey;
        public readonly string CustomerUserId;

        public AppsFlyerSettings(DynamicConfig.IDynamicConfig config, AppSettings appSettings)
        {
            config.TryGet("apps_flyer:apps_flyer_key", out this.AppsFlyerKey);
            this.CustomerUserId = appSettings.Guid.Value;
        }
    }
}
