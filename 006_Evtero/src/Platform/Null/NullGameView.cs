using System;
using System.Threading;
using Evtero.Graphics.NullGraphics;

namespace Evtero.Platform.Null
{
	/// <summary>
	/// Game view with no surface: frames are driven by Run, or one at a time by RunOneFrame. The
	/// game and loading environments are bound to the thread that creates the view and are rebound
	/// to the thread that runs frames; work marshalled to them runs at the start of each frame.
	/// </summary>
	public class NullGameView : INullGameView
	{
		private readonly ThreadSyncContext _frameContext = new ThreadSyncContext ();
		private readonly AbstractThreadEnvironment _gameThreadEnvironment;
		private readonly AbstractThreadEnvironment _loadingThreadEnvironment;
		private readonly DisplayMode _displayMode;
		private volatile bool _exitRequested;
		private volatile bool _paused;

		public event Action<DisplayMode> DisplayModeChange;
		public event Action RenderFrame;
		public event Action EndFrame;

		public NullGameView (DisplayMode displayMode, float refreshRate = 60)
		{
			_displayMode = displayMode;
			ViewRefreshRate = refreshRate;
			RefreshRateDivider = 1;
			_gameThreadEnvironment = new GameThreadEnvironment ();
			_loadingThreadEnvironment = new SecondGfxThreadEnvironment (_gameThreadEnvironment);
			BindToCurrentThread ();
		}

		public IThreadEnvironment GameThreadEnvironment {
			get { return _gameThreadEnvironment; }
		}

		public IThreadEnvironment LoadingThreadEnvironment {
			get { return _loadingThreadEnvironment; }
		}

		public ScreenOrientation SupportedOrientation { set { } }
		public bool KeepScreenOn { set { } }
		public bool Fullscreen { set { } }

		public float ViewRefreshRate { get; private set; }
		public uint RefreshRateDivider { get; set; }

		public DisplayMode CurrentDisplayMode {
			get { return _displayMode; }
		}

		/// <summary>
		/// Runs frames at the refresh rate until Exit; while paused only marshalled work runs.
		/// </summary>
		public void Run ()
		{
			_exitRequested = false;
			var display = DisplayModeChange;
			if (display != null)
				display (_displayMode);

			var frameTime = TimeSpan.FromSeconds (RefreshRateDivider / ViewRefreshRate);
			var watch = System.Diagnostics.Stopwatch.StartNew ();
			while (!_exitRequested) {
				var start = watch.Elapsed;
				if (_paused) {
					BindToCurrentThread ();
					_frameContext.Process ();
				} else {
					RunOneFrame ();
				}
				var left = frameTime - (watch.Elapsed - start);
				if (left > TimeSpan.Zero)
					Thread.Sleep (left);
			}
		}

		public void RunOneFrame ()
		{
			BindToCurrentThread ();
			_frameContext.Process ();

			var render = RenderFrame;
			if (render != null)
				render ();
			var end = EndFrame;
			if (end != null)
				end ();
		}

		public void Pause ()
		{
			_paused = true;
		}

		public void Resume ()
		{
			_paused = false;
		}

		public void Exit ()
		{
			_exitRequested = true;
		}

		public void Dispose ()
		{
		}

		private void BindToCurrentThread ()
		{
			if (_frameContext.ManagedThreadId == Environment.CurrentManagedThreadId)
				return;

			var previous = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext (_frameContext);
			try {
				_frameContext.AssignThread ();
				_gameThreadEnvironment.AssignThread ();
				_loadingThreadEnvironment.AssignThread ();
			} finally {
				SynchronizationContext.SetSynchronizationContext (previous);
			}
		}
	}
}
