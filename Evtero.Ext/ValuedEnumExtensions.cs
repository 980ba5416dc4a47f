using System;
using System.Linq;
using System.Reflection;

namespace Evtero.Ext
{
    public static class ValuedEnumExtensions
    {
        /// <summary>
        /// The member whose Value attribute equals the text, else the member of that name or
        /// number; the default value when none matches.
        /// </summary>
        public static T ParseValuedEnum<T>(this string value, T defaultValue) where T : struct
        {
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            var field = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(f => f.GetCustomAttribute<ValueAttribute>()?.Value == value);
            if (field != null)
            {
                return (T)field.GetValue(null);
            }

            T result;
            if (Enum.TryParse(value, out result) && Enum.IsDefined(typeof(T), result))
            {
                return result;
            }
            return defaultValue;
        }
    }
}
