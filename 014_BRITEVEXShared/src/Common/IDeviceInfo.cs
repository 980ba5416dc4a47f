/*
 * Read-only device and platform facts: app and OS version, device id and name, memory and free
 * space, carrier, time zone offset, ad tracking, and the client, platform, resource and payment
 * types.
 */
using BRITEVEX.Shared.Server.Model;
using SF.Common.Env;
using BRITEVEX.Shared.Payments.Model;

namespace BRITEVEX.Shared.Common
{
    public interface IDeviceInfo
    {
        string ApplicationVersion { get; }

        string DeviceUniqueIdentifier { get; }

        string OsName { get; }

        string DeviceName { get; }

        string OsVersion { get; }

        long TotalMemory { get; }

        long MemoryUsage { get; }

        long AvailableFreeSpace { get; }
        string Carrier { get; }
        double TimeZoneOffset { get; }

        bool IsLimitAdTrackingEnabled { get; }

        ClientType StandaloneClientType { get; }
        ClientType SocialNetworkClientType { get; }


        ResourceFormat ResourceFormat { get; }
        PlatformType PlatformType { get; }
        ServerPlatformType ServerPlatformType { get; }
        PoPlatformType PoPlatformType { get; }
        string ServerPlatformName { get; }
        /// <summary>
        /// The hardware and resource device types are separate properties, so the resources may use
        /// a device type other than the hardware's.
        /// </summary>
        DeviceType HardwareDeviceType { get; }
        DeviceType ResourcesDeviceType { get; }
        /// <summary>
        /// An array, so several platform config prefixes may apply at once.
        /// </summary>
        string[] PlatformConfigPrefixes { get; }
        PaymentMethods PaymentMethod { get; }



    }
}
