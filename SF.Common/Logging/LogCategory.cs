using System;
using XLog;

namespace SF.Common.Logging
{
    /// <summary>
    /// The areas a log line belongs to; they are written in front of the message.
    /// </summary>
    [Flags]
    public enum LogCategory
    {
        Default = 1 << 0,
        Asset = 1 << 1,
        Bet = 1 << 2,
        Config = 1 << 3,
        Connection = 1 << 4,
        Critical = 1 << 5,
        Flow = 1 << 6,
        GiftManager = 1 << 7,
        Infrastructure = 1 << 8,
        Network = 1 << 9,
        Payment = 1 << 10,
        Recovery = 1 << 11,
        Reflection = 1 << 12,
        ServiceIntegration = 1 << 13,
        Transaction = 1 << 14,
    }

    public static class LoggerExtensions
    {
        public static LogCategory UnionWith(this LogCategory category, LogCategory other)
        {
            return category | other;
        }

        public static void Trace(this Logger logger, LogCategory category, string message, params object[] args) { logger.Trace(Prefix(category, message), args); }
        public static void Debug(this Logger logger, LogCategory category, string message, params object[] args) { logger.Debug(Prefix(category, message), args); }
        public static void Info(this Logger logger, LogCategory category, string message, params object[] args) { logger.Info(Prefix(category, message), args); }
        public static void Warn(this Logger logger, LogCategory category, string message, params object[] args) { logger.Warn(Prefix(category, message), args); }
        public static void Error(this Logger logger, LogCategory category, string message, params object[] args) { logger.Error(Prefix(category, message), args); }

        private static string Prefix(LogCategory category, string message)
        {
            return "[" + category + "] " + message;
        }
    }
}
