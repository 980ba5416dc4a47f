using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace Evtero
{
	/// <summary>
	/// A class that allows to run a background thread with an execution loop a <see cref="System.Threading.SynchronizationContext"/>.
	/// </summary>
	public class BackgroundWorker : Disposable
	{
		/// <summary>
		/// The <see cref="IThreadEnvironment"/> of the game thread. This is therefore
		/// the <see cref="IThreadEnvironment"/> from which this instance's thread
		/// can marshal action.
		/// </summary>
		private readonly IThreadEnvironment _gameThreadEnvironment;
		/// <summary>
		/// The <see cref="IThreadEnvironment"/> that this instance is initializing on its
		/// thread.
		/// </summary>
		private readonly IThreadEnvironment _threadEnvironment;
		/// <summary>
		/// The instance of <see cref="WaitableSynchronizationContext"/> used in this background
		/// thread.
		/// </summary>
		private readonly WaitableSynchronizationContext _syncContext;
		/// <summary>
		/// The <see cref="Task"/> under which everything happens.
		/// </summary>
		private Task _task;
		/// <summary>
		/// The token source used to cancel the <see cref="Task"/>.
		/// </summary>
		private CancellationTokenSource _tokenSource;

		/// <summary>
		/// <para>
		/// Gets or sets a callback that is called upon thread initialization.
		/// </para>
		/// <para>
		/// Since this callback is called during the initialization of the thread, it can be useful
		/// to initialize things on this specific thread.
		/// </para>
		/// </summary>
		public Action ThreadStartedCallback;

		/// <summary>
		/// Initializes a new <see cref="BackgroundWorker"/>.
		/// </summary>
		/// <param name="gameThreadEnvironment">
		/// The game thread's environment.
		/// </param>
		public BackgroundWorker (IThreadEnvironment gameThreadEnvironment, IThreadEnvironment environment)
		{
			_gameThreadEnvironment = gameThreadEnvironment;
			_threadEnvironment = environment;
			_syncContext = new WaitableSynchronizationContext ();
		}

		/// <summary>
		/// Starts the <see cref="BackgroundWorker"/> thread.
		/// </summary>
		public void Start ()
		{
			// Calling Start again while the thread is running does nothing.
			if (_task != null)
				return;

			using (AutoResetEvent ev = new AutoResetEvent (false)) {
				_tokenSource = new CancellationTokenSource ();
				// LongRunning asks for a dedicated thread, since Run blocks until cancelled.
				_task = Task.Factory.StartNew (() => Run (_tokenSource.Token, ev), CancellationToken.None,
					TaskCreationOptions.LongRunning | TaskCreationOptions.DenyChildAttach,
					TaskScheduler.Default);

				// Block until Run has installed the context and run the start callback, so work
				// posted right after Start reaches a ready thread.
				ev.WaitOne ();
			}
		}

		/// <summary>
		/// Stops the <see cref="BackgroundWorker"/> thread.
		/// </summary>
		public void Stop ()
		{
			if (_task != null) {
				_tokenSource.Cancel ();
				// The empty post wakes the loop out of Wait so it sees the cancellation.
				_syncContext.Post (o => {}, null);
				_task.Wait ();

				_tokenSource.Dispose ();
				_task = null;
			}
		}

		/// <summary>
		/// Runs the execution loop of the background thread.
		/// </summary>
		private void Run (CancellationToken token, AutoResetEvent ev)
		{
			// The context and environment must be bound here, on the worker thread itself.
			SynchronizationContext.SetSynchronizationContext (_syncContext);
			_syncContext.AssignThread ();

			_threadEnvironment.AssignThread ();

			try {
				if (ThreadStartedCallback != null)
					ThreadStartedCallback ();
			} finally {
				// Acknowledge thread start completed.
				ev.Set ();
			}

			while (!token.IsCancellationRequested) {
				_syncContext.Wait ();

				try {
					_syncContext.Process ();
				} catch (Exception e) {
					// Capturing keeps the original stack trace when the exception is rethrown on
					// the game thread, and the loop goes on running.
					var edi = ExceptionDispatchInfo.Capture (e);
					_gameThreadEnvironment.MarshalAsync (edi.Throw);
				}
			}
		}

		protected override void Dispose (bool disposing)
		{
			// stop the background thread if it was not stopped beforehand.
			Stop ();
			// Stop comes first because the running loop still waits on the context's event.
			_syncContext.Dispose ();
		}
	}
}
