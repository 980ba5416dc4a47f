/*
 * Formats the version as the device's application version, then " #", then this assembly's
 * revision, e.g. "1.4.0 #57".
 */
using System.Reflection;


namespace BRITEVEX.Shared.Common
{
    public static class IDeviceInfoExtensions
    {
        public static string GetFullVersion(this IDeviceInfo deviceInfo)
        {
            var v = typeof(IDeviceInfoExtensions).GetTypeInfo().Assembly.GetName().Version;
            return deviceInfo.ApplicationVersion + " #" + v.Revision;
        }
    }
}
