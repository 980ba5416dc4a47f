/*
 * Holds application-wide event streams as Rx subjects that any part of the program can push into
 * or subscribe to. Several subjects get a companion replay stream, created in the constructor,
 * which records every value from construction on and hands the full history to late subscribers,
 * so code that subscribes after a launch or a pause still sees it. Subjects without a replay
 * stream deliver each value only to the subscribers present when it is pushed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Evtero;
using Core.Events;
using SF.Common.Logging;

namespace BRITEVEX.Shared
{
    public abstract class EventAggregatorBase
    {
        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger(nameof(EventAggregatorBase));

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are dropped from builds where
        /// DEV_BUILD is not defined.
        /// </summary>
        [Conditional("DEV_BUILD")]
        protected static void LogEvent(string evnt)
        {
            Log.Debug("Event '{0}' fired", evnt);
        }

        /// <summary>
        /// Replay() wraps the source in a connectable stream that buffers every value, and
        /// Connect() subscribes it at once, so values pushed before anyone listens are still kept.
        /// The connection is never disposed, so recording lasts for the aggregator's lifetime.
        /// </summary>
        protected static IObservable<T> CreateConnectedReplay<T>(IObservable<T> subject)
        {
            var replaySubject = subject.Replay();
            replaySubject.Connect();
            return replaySubject;
        }
    }

    public class RootEventAggregator : EventAggregatorBase
    {
        public readonly ISubject<Unit> Launched = new Subject<Unit>();
        public readonly ISubject<Unit> Paused = new Subject<Unit>();
        public readonly ISubject<Unit> Resumed = new Subject<Unit>();
        public readonly ISubject<Unit> AppPaused = new Subject<Unit>();
        public readonly ISubject<Unit> AppResumed = new Subject<Unit>();
        public readonly ISubject<Unit> AppClosing = new Subject<Unit>();
        public readonly IObservable<Unit> LaunchedReplay;
        public readonly IObservable<Unit> PausedReplay;
        public readonly IObservable<Unit> ResumedReplay;
        public readonly IObservable<Unit> AppPausedReplay;
        public readonly IObservable<Unit> AppResumedReplay;
        public readonly ISubject<Unit> LaunchedFromDeeplink = new Subject<Unit>();
        public readonly IObservable<Unit> LaunchedFromDeeplinkReplay;
        //Закрытие приложения.
        public readonly ISubject<Unit> CloseApp = new Subject<Unit>();

        public readonly HistoricalEventSource<Dictionary<string, string>> DataReceived =
            new HistoricalEventSource<Dictionary<string, string>>();

        public readonly ISubject<Unit> LockSlotContext = new Subject<Unit>();
        public readonly IObservable<Unit> LockSlotContextReplay;
        public readonly ISubject<Unit> UnlockSlotContext = new Subject<Unit>();
        public readonly IObservable<Unit> InlockSlotContextReplay;

        public readonly ISubject<Unit> SpaceKeyDown = new Subject<Unit>();

        /// <summary>
        /// Each replay must be created here, before any value is pushed to its subject, or those
        /// earlier values will be missing from its history.
        /// </summary>
        public RootEventAggregator()
        {
            LaunchedReplay = CreateConnectedReplay(Launched);
            PausedReplay = CreateConnectedReplay(Paused);
            ResumedReplay = CreateConnectedReplay(Resumed);
            AppPausedReplay = CreateConnectedReplay(AppPaused);
            AppResumedReplay = CreateConnectedReplay(AppResumed);
            LaunchedFromDeeplinkReplay = CreateConnectedReplay(LaunchedFromDeeplink);

            LockSlotContextReplay = CreateConnectedReplay(LockSlotContext);
            InlockSlotContextReplay = CreateConnectedReplay(UnlockSlotContext);
        }

        [Conditional("DEV_BUILD")]
        private void SetupLogging()
        {
            Launched.Subscribe(_ => LogEvent(nameof(Launched)));
            Paused.Subscribe(_ => LogEvent(nameof(Paused)));
            Resumed.Subscribe(_ => LogEvent(nameof(Resumed)));
            AppPaused.Subscribe(_ => LogEvent(nameof(AppPaused)));
            AppResumed.Subscribe(_ => LogEvent(nameof(AppResumed)));
            AppClosing.Subscribe(_ => LogEvent(nameof(AppClosing)));
            LaunchedFromDeeplink.Subscribe(_ => LogEvent(nameof(LaunchedFromDeeplink)));
        }
    }
}
