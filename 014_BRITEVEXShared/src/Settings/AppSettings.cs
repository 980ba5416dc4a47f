/*
 * Groups the app's persisted settings, each read once from the settings provider with its default.
 * The constructor reads them in order. The Guid is reconciled between the plain and the secure
 * store, so both hold the same value when possible. The first-run date is kept as ticks and turned
 * back into a DateTime when read. A few flags are plain properties, held only in memory on this
 * instance.
 */
using System;
using Communicator.Core;
using XLog;

namespace BRITEVEX.Shared.Settings
{
    public class AppSettings
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("AppSettings");
        private readonly SettingProperty<long> _firstRunDateProperty;
        public readonly SettingProperty<string> Guid;
        public readonly SettingProperty<bool> HasSeenTournamaniaStandaloneIntroScreen;
        public readonly SettingProperty<string> CurrentServerUrl;
        public readonly SettingProperty<string> CurrentProxyUrl;
        public readonly SettingProperty<bool> NotificationsEnabled;
        public readonly SettingProperty<LoginMode> LastLoginType;
        public readonly SettingProperty<int> LaunchCount;
        public readonly SettingProperty<int> LastActiveGameId;
        public readonly SettingProperty<int> LastRecordedRetentionDay;
        public readonly SettingProperty<int> LastBet;
        public readonly SettingProperty<string> UserId;
        public readonly SettingProperty<bool> IsJustMerged;
        public SettingProperty<bool?> IsLocalDynamicConfig;

        public readonly SettingProperty<string> InstalledAppVersion;
        public readonly SettingProperty<long> InstalledDate;
        public readonly SettingProperty<long> SoftUpdateAppReminderDate;

        public AppSettings(ApplicationSettingsProvider provider,ApplicationSecureSettingsProvider applicationSecureProvider)
        {
            // The current time's ticks are passed as the default, so FirstRunDate reflects when
            // this property was first created.
            _firstRunDateProperty = provider.GetProperty("FirstRunDate", DateTime.Now.Ticks);
            Guid = GetGuid(provider, applicationSecureProvider);
            HasSeenTournamaniaStandaloneIntroScreen = provider.GetProperty("HasSeenTournamaniaStandaloneIntroScreen", false);
            CurrentServerUrl = provider.GetProperty<string>("CurrentServerUrl");
            CurrentProxyUrl = provider.GetProperty<string>("CurrentProxyUrl");
            NotificationsEnabled = provider.GetProperty<bool>("NotificationsEnabled");
            LastLoginType = provider.GetProperty<LoginMode>("LastLoginType", LoginMode.Standalone);
            LaunchCount = provider.GetProperty<int>("LaunchCount", 0);
            LastActiveGameId = provider.GetProperty("LastActiveGameId", -1);
            LastRecordedRetentionDay = provider.GetProperty("LastRecordedRetentionDay", 0);
            // The stored key is "LstBet"; renaming it would change which stored value is read.
            LastBet = provider.GetProperty("LstBet", 1000);
            UserId = provider.GetProperty("UserId", "");
            IsJustMerged = provider.GetProperty("IsJustMerged", false);
            InstalledAppVersion = provider.GetProperty("InstalledAppVersion", "0.0");
            InstalledDate = provider.GetProperty("InstalledDate", 0L);
            SoftUpdateAppReminderDate = provider.GetProperty("SoftUpdateAppReminderDate", 0L);
            // Unlike the others, this property is not read from the provider; it starts null on
            // every construction.
            IsLocalDynamicConfig = new SettingProperty<bool?>(null);
        }

        /// <summary>
        /// The same identifier is kept in both stores, and the local property is returned. If both
        /// are empty, a new GUID is written to both. If one is empty, it is copied from the other.
        /// If both are set but differ, the mismatch is only logged and the local value wins.
        /// </summary>
        private SettingProperty<string> GetGuid(ApplicationSettingsProvider provider,
            ApplicationSecureSettingsProvider applicationSecureProvider)
        {
            // A null default lets the empty checks below treat a missing value and an empty string
            // alike.
            var localValue = provider.GetProperty<string>("Guid", null);
            var securedValue = applicationSecureProvider.GetProperty<string>("Guid", null);

            Log.Info(string.Format("Values fetched: localGuid={0}, securedGuid={1}", localValue.Value, securedValue.Value));

            if (string.IsNullOrEmpty(localValue.Value) && string.IsNullOrEmpty(securedValue.Value))
            {
                securedValue.Value = System.Guid.NewGuid().ToString();
                localValue.Value = securedValue.Value;
                Log.Info(string.Format("Values generated: localGuid={0}, securedGuid={1}", localValue.Value, securedValue.Value));
            }
            else if(string.IsNullOrEmpty(localValue.Value))
            {
                localValue.Value = securedValue.Value;
                Log.Info("localGuid=securedGuid");
            }
            else if (string.IsNullOrEmpty(securedValue.Value))
            {
                securedValue.Value = localValue.Value;
                Log.Info("securedGuid=localGuid");
            }
            else if (securedValue.Value != localValue.Value)
            {
                Log.Error(string.Format("GUID violation: securedGuid={0}, localGuid={1}", securedValue.Value, localValue.Value));
            }

            return localValue;
        }

        public DateTime FirstRunDate
        {
            // The stored value is ticks; for example, the ticks of now round-trip to the same
            // moment, with Kind Unspecified.
            get { return new DateTime(_firstRunDateProperty.Value); }
        }

        /// <summary>
        /// These flags are not persisted and start false for each AppSettings instance.
        /// </summary>
        public bool HasUserAlreadyLoggedIn { get; set; }
        public bool HasUserAlreadyOpenedArena { get; set; }
        public bool HasSeenTournamaniaMaintenancePopup { get; set; }

        /// <summary>
        /// This is true only when LaunchCount is exactly 1; at the default of 0 it is false.
        /// </summary>
        public bool IsFirstLaunch
        {
            get { return LaunchCount == 1; }
        }
    }
}
