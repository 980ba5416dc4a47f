/*
 * Debug-only record of live objects. Register stores the current stack trace, UnRegister removes
 * it, and Verify throws an Exception carrying the stored trace while an entry is still present.
 * Because of Conditional("DEBUG"), calls disappear from callers compiled without DEBUG.
 */
namespace Evtero.Dev
{
    using System;
    using System.Collections.Concurrent;
    using System.Diagnostics;

    public static class DisposeTracker
    {
        private static readonly ConcurrentDictionary<int, string> Map = new ConcurrentDictionary<int, string>();

        [Conditional("DEBUG")]
        public static void Register(IDisposable o)
        {
            // The key is GetHashCode, so objects with equal hash codes share one entry, and a
            // later Register overwrites an earlier one.
            Map[o.GetHashCode()] = GetStackTrace();
        }

        [Conditional("DEBUG")]
        public static void Verify(IDisposable o)
        {
            string stackTrace;
            // When there is no entry, TryGetValue leaves stackTrace null, so the private Verify
            // does not throw.
            Map.TryGetValue(o.GetHashCode(), out stackTrace);
            Verify(stackTrace);
        }

        [Conditional("DEBUG")]
        public static void UnRegister(IDisposable o)
        {
            string stackTrace;
            Map.TryRemove(o.GetHashCode(), out stackTrace);
        }

        private static string GetStackTrace()
        {
            return Environment.StackTrace;
        }

        private static void Verify(string stackTrace)
        {
            if (stackTrace != null)
                throw new Exception(stackTrace);
        }
    }
}
