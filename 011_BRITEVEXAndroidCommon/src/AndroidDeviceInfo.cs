using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Telephony;
using SF.Common.Env;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Server.Model;

namespace BRITEVEX.Android.Common
{
    /// <summary>
    /// Device and app details read from the Android system; each store build supplies its client
    /// types, server platform, payment method and vendor.
    /// </summary>
    public abstract class AndroidDeviceInfo : IDeviceInfo
    {
        private readonly Activity _activity;

        protected AndroidDeviceInfo(Activity activity)
        {
            _activity = activity;
        }

        public abstract ClientType StandaloneClientType { get; }
        public abstract ClientType SocialNetworkClientType { get; }
        public abstract ServerPlatformType ServerPlatformType { get; }
        public abstract string ServerPlatformName { get; }
        public abstract PaymentMethods PaymentMethod { get; }
        public abstract string VendorType { get; }

        public virtual string[] PlatformConfigPrefixes
        {
            get { return new[] { "Android" }; }
        }

        public string ApplicationVersion
        {
            get { return _activity.PackageManager.GetPackageInfo(_activity.PackageName, 0).VersionName; }
        }

        public string DeviceUniqueIdentifier
        {
            get { return Settings.Secure.GetString(_activity.ContentResolver, Settings.Secure.AndroidId); }
        }

        public string OsName
        {
            get { return "Android"; }
        }

        public string DeviceName
        {
            get { return Build.Manufacturer + " " + Build.Model; }
        }

        public string OsVersion
        {
            get { return Build.VERSION.Release; }
        }

        public long TotalMemory
        {
            get { return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes; }
        }

        public long MemoryUsage
        {
            get { return GC.GetTotalMemory(false); }
        }

        public long AvailableFreeSpace
        {
            get { return new DriveInfo(Path.GetPathRoot(_activity.FilesDir.AbsolutePath)).AvailableFreeSpace; }
        }

        public string Carrier
        {
            get { return ((TelephonyManager)_activity.GetSystemService(Context.TelephonyService)).NetworkOperatorName; }
        }

        /// <summary>
        /// Hours from UTC.
        /// </summary>
        public double TimeZoneOffset
        {
            get { return TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours; }
        }

        public bool IsLimitAdTrackingEnabled
        {
            get { return false; }
        }

        public ResourceFormat ResourceFormat
        {
            get { return ResourceFormat.Default; }
        }

        public PlatformType PlatformType
        {
            get { return PlatformType.Default; }
        }

        public PoPlatformType PoPlatformType
        {
            get { return PoPlatformType.Google; }
        }

        public DeviceType HardwareDeviceType
        {
            get { return default(DeviceType); }
        }

        public DeviceType ResourcesDeviceType
        {
            get { return default(DeviceType); }
        }
    }
}
