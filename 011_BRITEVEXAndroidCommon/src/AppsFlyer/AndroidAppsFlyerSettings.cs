namespace BRITEVEX.Android.Common.AppsFlyer
{
    using DynamicConfig;
    using BRITEVEX.Shared.Analytics.AppsFlyer;
    using BRITEVEX.Shared.Settings;

    /// <summary>
    /// <para> Settings of <see cref="AndroidAppsFlyer"/>. </para>
    /// </summary>
    public class AndroidAppsFlyerSettings : AppsFlyerSettings
    {
        /// <summary>
        /// <para> Instance of <see cref="AppSettings"/>. </para>
        /// </summary>
        private readonly AppSettings _appSettings;

        /// <summary>
        /// <para> Send Android Id. </para>
        /// </summary>
        public readonly bool SendAndroidId;

        /// <summary>
        /// <para> Send IMEI. </para>
        /// </summary>
        public readonly bool SendIMEI;

        /// <summary>
        /// <para> Initializes a new instance of the <see cref="AndroidAppsFlyerSettings"/> class. </para>
        /// </summary>
        /// <param name="config"> Instance of <see cref="IDynamicConfig"/>. </param>
        /// <param name="deviceInfo"> Instance of <see cref="AndroidDeviceInfo"/>. </param>
        /// <param name="appSettings"> Instance of <see cref="AppSettings"/>. </param>
        public AndroidAppsFlyerSettings(
            IDynamicConfig config,
            AndroidDeviceInfo deviceInfo,
            AppSettings appSettings)
            : base(config, appSettings)
        {
            _appSettings = appSettings;
            // Both flags are true for every vendor except one reported exactly as "Google". The
            // comparison is ordinal and case-sensitive, so "google" would still enable collection.
            SendAndroidId = deviceInfo.VendorType != "Google";
            SendIMEI = deviceInfo.VendorType != "Google";
        }
    }
}
