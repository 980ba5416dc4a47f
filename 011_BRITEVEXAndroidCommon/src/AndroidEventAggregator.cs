/*
 * Exposes Android activity and application lifecycle notifications as Rx subjects. Platform code
 * pushes values into them and shared code subscribes. Creation carries the activity and its
 * saved-state bundle, a new intent carries the intent, and the other events carry no data. In the
 * constructor, the base class's CreateConnectedReplay wraps seven of the subjects, each into a
 * matching read-only Replay observable; stop and destroy get no Replay counterpart.
 */
using System;
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.OS;
using Activity = Android.App.Activity;
	using Evtero;

namespace BRITEVEX.Android.Common
{
    public class AndroidEventAggregator : BRITEVEX.Shared.EventAggregatorBase
    {
        /// <summary>
        /// Field initializers run before this body, so every subject handed to
        /// CreateConnectedReplay already exists when its Replay field is assigned.
        /// </summary>
        public AndroidEventAggregator()
        {
            OnCreateReplay = CreateConnectedReplay(OnCreate);
            OnNewIntentReplay = CreateConnectedReplay(OnNewIntent);
            OnStartReplay = CreateConnectedReplay(OnStart);
            OnPauseReplay = CreateConnectedReplay(OnPause);
            OnResumeReplay = CreateConnectedReplay(OnResume);
            ApplicationPauseReplay = CreateConnectedReplay(ApplicationPause);
            ApplicationResumeReplay = CreateConnectedReplay(ApplicationResume);
        }

        /// <summary>
        /// The Conditional attribute means calls to this method are removed at compile time unless
        /// DEV_BUILD is defined; the handlers it attaches do nothing with the values they receive.
        /// </summary>
        [Conditional("DEV_BUILD")]
        void SetupLogging()
        {
            OnCreate.Subscribe(_ => { });
            OnNewIntent.Subscribe(_ => { });
            OnStart.Subscribe(_ => { });
            OnPause.Subscribe(_ => { });
            OnResume.Subscribe(_ => { });
            OnStop.Subscribe(_ => { });
            OnDestroy.Subscribe(_ => { });
            ApplicationPause.Subscribe(_ => { });
            ApplicationResume.Subscribe(_ => { });
        }

        public readonly IObservable<Tuple<Activity, Bundle>> OnCreateReplay;
	    public readonly System.Reactive.Subjects.ISubject<Tuple<Activity, Bundle>> OnCreate = new System.Reactive.Subjects.Subject<Tuple<Activity, Bundle>>();

	    public readonly IObservable<Intent> OnNewIntentReplay;
	    public readonly System.Reactive.Subjects.ISubject<Intent> OnNewIntent = new System.Reactive.Subjects.Subject<Intent>();

	    public readonly IObservable<Unit> OnStartReplay;
	    public readonly System.Reactive.Subjects.ISubject<Unit> OnStart = new System.Reactive.Subjects.Subject<Unit>();

	    public readonly IObservable<Unit> OnPauseReplay;
	    public readonly System.Reactive.Subjects.ISubject<Unit> OnPause = new System.Reactive.Subjects.Subject<Unit>();

	    public readonly IObservable<Unit> OnResumeReplay;
	    public readonly System.Reactive.Subjects.ISubject<Unit> OnResume = new System.Reactive.Subjects.Subject<Unit>();

	    public readonly IObservable<Unit> ApplicationPauseReplay;
	    public readonly System.Reactive.Subjects.ISubject<Unit> ApplicationPause = new System.Reactive.Subjects.Subject<Unit>();

	    public readonly IObservable<Unit> ApplicationResumeReplay;
	    public readonly System.Reactive.Subjects.ISubject<Unit> ApplicationResume = new System.Reactive.Subjects.Subject<Unit>();

	    /// <summary>
	    /// Stop and destroy have only plain subjects, and a plain Subject does not replay, so a
	    /// subscriber sees these events only if it subscribes before they are raised.
	    /// </summary>
	    public readonly System.Reactive.Subjects.ISubject<Unit> OnStop = new System.Reactive.Subjects.Subject<Unit>();
	    public readonly System.Reactive.Subjects.ISubject<Unit> OnDestroy = new System.Reactive.Subjects.Subject<Unit>();
	}
}
