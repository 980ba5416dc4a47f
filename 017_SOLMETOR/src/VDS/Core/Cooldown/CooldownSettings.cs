/*
 * Holds a cooldown duration for each value of an enum type, given in minutes and starting at zero
 * for every value the array lists.
 */
using System;
using System.Collections.Generic;
using SF.Common.Utils;
using System.Linq;

namespace VDS.Core.Cooldown
{
    public class CooldownSettings<TEnumType> where TEnumType : struct
    {
        private readonly Dictionary<TEnumType, TimeSpan> _settings;
        public CooldownSettings()
        {
            // Pre-fills an entry for every value from EnumToArray, so Register only overwrites
            // entries.
            _settings = EnumExt.EnumToArray<TEnumType>()
                .ToDictionary(t => t, t => TimeSpan.FromMinutes(0));
        }

        /// <summary>
        /// Example: Register(x, 1.5) stores 90 seconds for x.
        /// </summary>
        public void Register(TEnumType type, double cooldown)
        {
            _settings[type] = TimeSpan.FromMinutes(cooldown);
        }

        public TimeSpan GetCooldown(TEnumType type)
        {
            // Any value without an entry also gets zero, which adds no waiting time in
            // CooldownHelper.Call.
            if (!_settings.ContainsKey(type))
                return TimeSpan.FromMinutes(0);
            return _settings[type];
        }

        public TimeSpan this[TEnumType type]
        {
            get { return GetCooldown(type); }
        }
    }
}
