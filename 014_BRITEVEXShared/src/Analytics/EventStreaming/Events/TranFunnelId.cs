/*
 * Holds one process-wide funnel id. Create sets it to DateTime.Now converted by ToUnixTime, as
 * text, and returns it; Get returns the most recent one.
 */
using System;

using Evtero.Ext;

namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public static class TranFunnelId
    {
        private static string _tranFunnelId;

        public static string Create()
        {
            return _tranFunnelId = DateTime.Now.ToUnixTime().ToString();
        }

        public static string Get()
        {
            // Null until Create is first called.
            return _tranFunnelId;
        }
    }
}
