/*
 * Rate-limits async operations, each named by an enum value, by storing the time of its last
 * successful run in a property provider. Call runs the task only when that time plus the cooldown
 * is earlier than now, and records the current time only when the task returns true.
 */
using System;
using BRITEVEX.Shared.Settings;
using System.Threading.Tasks;

namespace VDS.Core.Cooldown
{
    public static class CooldownHelper
    {
        public static DateTime GetPreviousCooldownTime(PropertyProvider settingsProvider, System.Enum enumValue)
        {
            var key = GetCooldownStorageKey(enumValue);
            // A key never written yields DateTime.MinValue, so the first Call for a value always
            // passes the time check.
            return settingsProvider.GetProperty<DateTime>(key, DateTime.MinValue).Value;
        }

        public static void SetCurrentCooldownTime(PropertyProvider settingsProvider, System.Enum enumValue)
        {
            var key = GetCooldownStorageKey(enumValue);
            // Stores local time from DateTime.Now, the same clock Call compares against.
            settingsProvider.GetProperty<DateTime>(key, DateTime.MinValue).Value = DateTime.Now;
        }

        public static async Task<bool> Call(PropertyProvider settingsProvider, System.Enum type, TimeSpan cooldownTime, Func<Task<bool>> task)
        {
            var result = false;

            // Example: last success at 10:00 with a 30 minute cooldown; at 10:20 the task is
            // skipped and false returned, at 10:31 it runs. At exactly 10:30 the comparison is not
            // strictly less, so it is still skipped.
            if (GetPreviousCooldownTime(settingsProvider, type) + cooldownTime < DateTime.Now)
            {
                result = await task();
                // A false result leaves the stored time unchanged, so the next Call may run the
                // task again at once.
                if (result)
                    SetCurrentCooldownTime(settingsProvider, type);
            }

            return result;
        }

        private static string GetCooldownStorageKey(System.Enum enumValue)
        {
            // Combines the enum type name and the value's name, e.g. value Daily of an enum named
            // Popup gives "Popup_Daily", so equal names in different enums use different keys.
            return string.Format("{0}_{1}", enumValue.GetType().Name, enumValue);
        }
    }
}
