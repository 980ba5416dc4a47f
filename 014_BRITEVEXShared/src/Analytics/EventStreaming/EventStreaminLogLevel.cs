/*
 * Log levels from Emergency at 0 to Debug at 7, the same order and numbers as syslog severities.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming
{
    public enum EventStreaminLogLevel
    {
        Emergency,
        Alert,
        Critical,
        Error,
        Warning,
        Notice,
        Info,
        Debug
    }
}
