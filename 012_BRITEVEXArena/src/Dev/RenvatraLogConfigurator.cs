/*
 * Sets up XLog for the app. StartLogging builds one LogConfig around a RenvatraLogFormatter and
 * registers the caller's targets for every level from Trace to Critical. It then adds analytics
 * and event-streaming targets limited to Metric through Critical, initializes LogManager and
 * redirects Evtero's own logging into XLog. The analytics and event-streaming services arrive
 * later through the Provide methods, which forward them to the targets StartLogging created.
 * StartLogging must therefore run first; before it the target fields are null and the Provide
 * calls do nothing.
 */
using System;
using Evtero.Dev;
using SF.Common.EventStreaming;
using SF.Common.Logging;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using XLog;
using Log = Evtero.Dev.Log;

namespace BRITEVEX.Arena.Dev
{
    public static class RenvatraLogConfigurator
    {
        #region Static fields

        private static GoogleAnalyticsTarget _googleAnalyticsTarget;
        private static EventStreamingTarget _eventStreamingTarget;
        #endregion

        #region Methods

        public static void StartLogging(Func<IFormatter, Target[]> targets)
        {
            var defaultFormatter = new RenvatraLogFormatter();

            var logConfig = new LogConfig(defaultFormatter)
            {
                IsEnabled = true
            };

            // The caller's factory receives the same formatter the config uses, so its targets can
            // share that formatting.
            foreach (var target in targets(defaultFormatter))
            {
                logConfig.AddTarget(LogLevel.Trace, LogLevel.Critical, target);
            }

            AddGoogleAnalyticsTarget(logConfig);
            AddEventStreamingTarget(logConfig);
            // All targets, including the analytics and event-streaming ones, are added before Init
            // is called.
            LogManager.Init(logConfig);

            // Sends Evtero's own log output to XLog at Debug level.
            Log.SetDefaultOutput(new LogOutput());
            LogManager.Default.GetLogger("LogConfigurator")
                .Info($"Logging initialized. UtcNow is {DateTime.UtcNow:s}.");
        }
        #endregion

        #region Methods

        public static void ProvideGoogleAnalytics(IGoogleAnalytics analytics)
        {
            _googleAnalyticsTarget?.ProvideGoogleAnalytics(analytics);
        }

        public static void ProvideEventStreaming(IEventStreaming eventStreaming)
        {
            _eventStreamingTarget?.ProvideEventStreaming(eventStreaming);
        }

        private static void AddGoogleAnalyticsTarget(LogConfig config)
        {
            _googleAnalyticsTarget = new GoogleAnalyticsTarget(new GoogleAnalyticsFormatter());
            config.AddTarget(LogLevel.Metric, LogLevel.Critical, _googleAnalyticsTarget);
        }

        private static void AddEventStreamingTarget(LogConfig config)
        {
            _eventStreamingTarget = new EventStreamingTarget();
            config.AddTarget(LogLevel.Metric, LogLevel.Critical, _eventStreamingTarget);
        }
        #endregion
    }

    /// <summary>
    /// Adapter that writes Evtero log lines to an XLog logger named "Evtero".
    /// </summary>
    internal class LogOutput : ILogOuput
    {
        #region Fields

        /// <summary>
        /// Resolved when LogOutput is constructed, which StartLogging does after LogManager.Init.
        /// </summary>
        XLog.Logger Log = LogManager.Default.GetLogger(nameof(Evtero));
        #endregion

        #region ILogOuput implementation

        public void WriteLine(string format, params object[] args)
        {
            Log.Debug(format, args);
        }
        #endregion
    }
}
