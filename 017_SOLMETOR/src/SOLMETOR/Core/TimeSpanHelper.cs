/*
 * Runs an action on at most one phase's duration and returns the time left for the following
 * phases.
 */
using System;

namespace SOLMETOR.Core {
    internal static class TimeSpanHelper {
        public static TimeSpan During(this TimeSpan timeSpan, TimeSpan duration, Action<TimeSpan> action) {
            if (timeSpan <= TimeSpan.Zero) {
                return TimeSpan.Zero;
            }
            action(timeSpan < duration ? timeSpan : duration);
            return timeSpan - duration;
        }
    }
}
