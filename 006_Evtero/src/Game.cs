/*
 * Runs the main loop, which is driven by the game view's RenderFrame event. Each frame it computes
 * a GameTime and pulses the frame pulse that GameTimer uses by default. It then runs the update,
 * render and next-frame pass collections in that order, and pulses the end-of-frame pulse last.
 * The update and render passes call back into Update and Render, which walk the active and visible
 * components. Thread checks compare the current managed thread id with the platform's game and
 * loading thread environments.
 */
using System;
using Evtero;
using Evtero.Audio;
using Evtero.Components;
using Evtero.Content;
using Evtero.Dev;
using Evtero.Graphics;
using Evtero.Media;
using Evtero.Platform;
using Evtero.Storage;
using Evtero.Utils;
using Diagnostics = System.Diagnostics;

namespace Evtero
{
	/// <summary>
	/// Provides basic graphics device initialization, game logic, and rendering code.
	/// </summary>
	public abstract class Game : Disposable
	{
		/// <summary>
		/// Measures real time between frames. It is stopped while paused, so a pause does not
		/// appear in the next frame's elapsed time.
		/// </summary>
		private readonly Diagnostics.Stopwatch _frameStopWatch = new Diagnostics.Stopwatch();
		private readonly Diagnostics.Stopwatch _diagnosticStopWatch = new Diagnostics.Stopwatch();
		/// <summary>
		/// Owns the components. ComponentCollection exposes them publicly, and this collection's
		/// added and removed events drive component initialization and teardown.
		/// </summary>
		private readonly ComponentCollection<GameComponent> _collection;
		/// <summary>
		/// Pulsed before any pass runs each frame and registered as GameTimer's default pulser.
		/// _endFramePulse is pulsed after all passes.
		/// </summary>
		private readonly ManualFramePulse _framePulse = new ManualFramePulse();
		private readonly ManualFramePulse _endFramePulse = new ManualFramePulse();

		/// <summary>
		/// Frame length in ticks (100 ns units), used in fixed-step mode. It is computed as
		/// 10,000,000 times the refresh divider, divided by the view refresh rate with integer
		/// division. For example, divider 1 at 60 Hz gives 166,666 ticks, about 16.7 ms.
		/// </summary>
		private readonly double _fixedLastUpdateTime;
		private TimeSpan _startFrameTime;
		private GameTime _gameTime;
		private TimeSpan _updateTime;
		private TimeSpan _renderTime;
		private int _totalFrames;
		/// <summary>
		/// Incremented once per frame and passed to both pulses and the pulser pass.
		/// ManualFramePulse uses it to drop a repeated pulse within the same frame.
		/// </summary>
		protected uint FrameUid;

		private bool _initialized;
		private bool _paused;

		public readonly DisposeCollector DisposeCollector = new DisposeCollector();
		public readonly ContentManager ContentManager;
		public readonly MediaProviders MediaProviders;
		public readonly IPlatform Platform;
		public readonly ServiceContainer Services;
		public readonly RenderSupport RenderSupport;
		public readonly AudioSupport AudioSupport;
		public readonly Random Random = new Random();
		public readonly GameComponentCollection<GameComponent> ComponentCollection;
		public readonly PassesCollection UpdatePasses;
		public readonly PassesCollection RenderPasses;
		public readonly PassesCollection NextFramePasses;

		/// <summary>
		/// These statics are read only in the constructor, so changing them affects only Game
		/// instances created afterwards.
		/// </summary>
		public static int PulserPassOrder = -10;
		public static int UpdatePassOrder = 0;
		public static int RenderTargetPassOrder = -10;
		public static int RenderPassOrder = 0;
		public static int NextFrameActionPassOrder = 0;

		public readonly PulserPass PulserPass;
		public readonly GameUpdatePass UpdatePass;
		public readonly RenderTargetPass RenderTargetPass;
		public readonly GameRenderPass RenderPass;
		public readonly ActionPass NextFrameActionPass;

		/// <summary>
		/// When true, every frame reports the same elapsed time (_fixedLastUpdateTime scaled by
		/// TimeScale) whatever real time passed. TotalTime still follows real time.
		/// </summary>
		public bool IsFixedTimeStep = false;

		protected abstract void OnInitialize();

		public event Action Paused;
		public event Action Resumed;

		protected Game(IPlatform platform)
			: base()
		{         
			TimeScale = 1;
			_fixedLastUpdateTime = (long)(10000000UL * platform.GameView.RefreshRateDivider) / platform.GameView.ViewRefreshRate;

			PulserPass = new PulserPass(100) { Mode = PassMode.Once, PassOrder = PulserPassOrder };
			UpdatePass = new GameUpdatePass(this) { PassOrder = UpdatePassOrder };
			RenderTargetPass = new RenderTargetPass(100) { Mode = PassMode.Once, PassOrder = RenderTargetPassOrder };
			RenderPass = new GameRenderPass(this) { PassOrder = RenderPassOrder };
			NextFrameActionPass = new ActionPass(10) { PassOrder = NextFrameActionPassOrder };

			UpdatePasses = new PassesCollection();
			UpdatePasses.Add(PulserPass);
			UpdatePasses.Add(UpdatePass);

			RenderPasses = new PassesCollection();
			RenderPasses.Add(RenderTargetPass);
			RenderPasses.Add(RenderPass);

			NextFramePasses = new PassesCollection();
			NextFramePasses.Add(NextFrameActionPass);

			_collection = new ComponentCollection<GameComponent>(5);
			ComponentCollection = new GameComponentCollection<GameComponent>(_collection);

			_collection.ComponentAdded += OnComponentAdded;
			_collection.ComponentRemoved += OnComponentRemoved;

			Platform = platform;
			// This subscription is what drives each frame. Dispose removes it.
			platform.GameView.RenderFrame += OnRenderFrame;
			// Timers created without an explicit pulser tick on this game's frames. A Game
			// constructed later replaces this static default.
			GameTimer.SetDefaultPulser(_framePulse);

			RenderSupport = new RenderSupport(Platform);
			AudioSupport = new AudioSupport(Platform);
			Services = new ServiceContainer();

			MediaProviders = new DefaultMediaProviders(Platform);
			ContentManager = new ContentManager(this, (IStorage)Platform.FileSystem.CreateAssetStorage(""));

			// GraphicsDevice reads through Platform, so these lines must stay after Platform is
			// assigned.
			Log.WriteLine("Gpu: {0}", GraphicsDevice.Info.GpuName);
			Log.WriteLine("Api: {0}", GraphicsDevice.Info.RenderingApi.ToString());
			Log.WriteLine("Version: {0}", GraphicsDevice.Info.Version);
		}

		public IFramePulse FramePulse
		{
			get { return _framePulse; }
		}

		public IFramePulse EndFramePulse
		{
			get { return _endFramePulse; }
		}

		public bool IsPaused
		{
			get { return _paused; }
		}

		public bool IsInitialized
		{
			get { return _initialized; }
		}

		public float TimeScale { get; set; }

		public TimeSpan TotalTime
		{
			get { return _startFrameTime; }
		}

		public int TotalFrames
		{
			get { return _totalFrames; }
		}

		public TimeSpan UpdateTime
		{
			get { return _updateTime; }
		}

		public TimeSpan RenderTime
		{
			get { return _renderTime; }
		}
        
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The game leaves the frame loop before its components are removed in Dispose
				// mode. Render, audio and content support are disposed after that.
				DisposeCollector.DisposeAndRemove(this);

				Platform.GameView.RenderFrame -= OnRenderFrame;

				_collection.RemoveAll(ComponentRemoveMode.Dispose);

				RenderSupport.Dispose();
				AudioSupport.Dispose();
				ContentManager.Dispose();
			}
		}

		public IGameView GameView
		{
			get { return Platform.GameView; }
		}

		public IGraphicsDevice GraphicsDevice
		{
			get { return Platform.GraphicsDevice; }
		}

		public IAudioDevice AudioDevice
		{
			get { return Platform.AudioDevice; }
		}

		public void AddComponent(GameComponent component)
		{
			_collection.Add(component);
		}

		public void RemoveComponent(GameComponent component, ComponentRemoveMode mode = ComponentRemoveMode.Deinitialize)
		{
			_collection.Remove(component, mode);
		}

		public void RemoveAllComponents(ComponentRemoveMode mode = ComponentRemoveMode.Deinitialize)
		{
			_collection.RemoveAll(mode);
		}

		public System.Collections.Generic.IReadOnlyList<GameComponent> Children
		{
			get { return _collection.All; }
		}

		/// <summary>
		/// Linear scan over all components, not only the active or visible ones.
		/// </summary>
		public bool HasComponent(GameComponent component)
		{
			for (int i = 0; i < _collection.All.Count; i++)
			{
				if (component == _collection.All[i])
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// True only on the game thread, compared by managed thread id.
		/// </summary>
		public bool CheckAccess()
		{
			return (System.Environment.CurrentManagedThreadId == Platform.GameThreadEnvironment.ManagedThreadId);
		}

		public void VerifyAccess()
		{
			if (!CheckAccess())
			{
				throw new InvalidOperationException("access from non game thread to Game");
			}
		}

		/// <summary>
		/// Calls to this method are removed unless DEBUG is defined, so release builds do no check.
		/// </summary>
		[Diagnostics.Conditional("DEBUG")]
		public void ConditionalDebugVerifyAccess()
		{
			VerifyAccess();
		}

		public void VerifyGfxThreadEnvironment()
		{
			if (!CheckGfxThreadEnvironment())
			{
				throw new InvalidOperationException("operation can be complete only in game or loading thread environment");
			}
		}

		/// <summary>
		/// Accepts either the game thread or the loading thread.
		/// </summary>
		public bool CheckGfxThreadEnvironment()
		{
			return (
				Platform.GameThreadEnvironment.ManagedThreadId == System.Environment.CurrentManagedThreadId ||
				Platform.LoadingThreadEnvironment.ManagedThreadId == System.Environment.CurrentManagedThreadId);
		}

		[Diagnostics.Conditional("DEBUG")]
		public void ConditionalDebugVerifyGfxThreadEnvironment()
		{
			VerifyGfxThreadEnvironment();
		}

		/// <summary>
		/// Initializes, zeroes total time and frame count, and starts the frame stopwatch before
		/// handing control to the game view, which raises RenderFrame.
		/// </summary>
		public virtual void Run()
		{
			Initialize();
			_startFrameTime = TimeSpan.Zero;
			_totalFrames = 0;
			_frameStopWatch.Start();
			Platform.GameView.Run();
		}

		public virtual void Terminate()
		{
			Platform.GameView.Exit();
		}

		/// <summary>
		/// Repeated calls do nothing. Stopping the frame stopwatch keeps paused time out of the
		/// next frame, and Paused fires only on the actual transition.
		/// </summary>
		public virtual void Pause()
		{
			if (!_paused)
			{
				_paused = true;
				_frameStopWatch.Stop();
				Platform.GameView.Pause();

				var paused = Paused;
				if (paused != null)
				{
					paused();
				}
			}
		}

		public virtual void Resume()
		{
			if (_paused)
			{
				_paused = false;
				// Start continues the stopwatch rather than restarting it. The next frame's
				// elapsed time therefore covers only the unpaused time since the last frame.
				_frameStopWatch.Start();
				Platform.GameView.Resume();

				var resumed = Resumed;
				if (resumed != null)
				{
					resumed();
				}
			}
		}

		/// <summary>
		/// Runs its body once. OnInitialize comes first, so components the subclass adds there are
		/// already in the list and are initialized by the loop.
		/// </summary>
		protected void Initialize()
		{
			if (!_initialized)
			{
				OnInitialize();

				var components = _collection.All;

				for (int i = 0, n = components.Count; i < n; i++)
				{
					components[i].Initialize();
				}

				_initialized = true;
			}
		}

		/// <summary>
		/// Components added after Initialize are initialized at once. Earlier ones wait for
		/// Initialize.
		/// </summary>
		protected virtual void OnComponentAdded(GameComponent component)
		{
			if (_initialized)
			{
				component.Initialize();
			}
		}

		/// <summary>
		/// Reads and restarts the stopwatch, adds the real time to TotalTime and counts the frame.
		/// Variable-step time is scaled ticks clamped to 0..2e9 (200 s), so a negative TimeScale
		/// gives zero. For example, 20 ms real at TimeScale 0.5 gives 100,000 ticks, which is 10
		/// ms.
		/// </summary>
		private GameTime CalculateGameTime()
		{
			TimeSpan elapsedRealTime = _frameStopWatch.Elapsed;
			_frameStopWatch.Restart();

			_startFrameTime += elapsedRealTime;
			_totalFrames++;

			double time;
			if (IsFixedTimeStep)
			{
				time = _fixedLastUpdateTime * TimeScale;
			}
			else
			{
				time = MathHelper.Clamp((double)elapsedRealTime.Ticks * TimeScale, 0d, 2e9);
			}

			// TotalTime stays unscaled real time while ElapsedTime is scaled. The double is
			// truncated to whole ticks.
			return new GameTime(_startFrameTime, new TimeSpan((long)time));
		}

		/// <summary>
		/// Deinitialize runs only for components that were initialized. Dispose mode disposes the
		/// component without calling Deinitialize.
		/// </summary>
		protected virtual void OnComponentRemoved(GameComponent component, ComponentRemoveMode mode)
		{
			if (_initialized && mode == ComponentRemoveMode.Deinitialize)
			{
				component.Deinitialize();
			}

			if (mode == ComponentRemoveMode.Dispose)
			{
				component.Dispose();
			}
		}

		[Diagnostics.Conditional("PROFILE")]
		private void MeasureTimeBegin()
		{
			_diagnosticStopWatch.Start();
		}

		[Diagnostics.Conditional("PROFILE")]
		private void MeasureUpdateEnd()
		{
			_updateTime = _diagnosticStopWatch.Elapsed;
			_diagnosticStopWatch.Reset();
		}

		[Diagnostics.Conditional("PROFILE")]
		private void MeasureRenderEnd()
		{
			_renderTime = _diagnosticStopWatch.Elapsed;
			_diagnosticStopWatch.Reset();
		}

		protected void OnRenderFrame()
		{
			// The order matters. Timers see this frame's time before any pass runs, the pulser
			// pass gets the same id, and the end pulse fires only after the next-frame passes.
			FrameUid++;

			_gameTime = CalculateGameTime();
			// ManualFramePulse multiplies this by its own TimeScale, on top of Game.TimeScale
			// already applied to ElapsedTime.
			_framePulse.Pulsate(FrameUid, (float)(_gameTime.ElapsedTime.TotalMilliseconds));

			PulserPass.FrameUid = FrameUid;

			UpdatePasses.Do(_gameTime);
			RenderPasses.Do(_gameTime);
			NextFramePasses.Do(_gameTime);

			_endFramePulse.Pulsate(FrameUid, (float)(_gameTime.ElapsedTime.TotalMilliseconds));
		}

		internal void Update(GameTime time)
		{
			OnUpdateFrame(time);
		}

		internal void Render(GameTime time)
		{
			// All component drawing in a frame shares one Begin/End pair.
			RenderSupport.BatchStateManager.Begin();
			OnRenderFrame(time, RenderSupport);
			RenderSupport.BatchStateManager.End();
		}

		protected virtual void OnUpdateFrame(GameTime time)
		{
			var components = ComponentCollection.ActiveComponents;
			var componentsCollection = components.Collection;

			// Only the first Count entries of the backing Collection are visited, with Count read
			// again on each iteration.
			for (int i = 0; i < components.Count; i++)
			{
				componentsCollection[i].Update(time);
			}
		}

		protected virtual void OnRenderFrame(GameTime time, RenderSupport renderSupport)
		{
			var components = ComponentCollection.VisibleComponents;
			var componentsCollection = components.Collection;

			for (int i = 0; i < components.Count; i++)
			{
				componentsCollection[i].Draw(time, renderSupport);
			}
		}
	}
}
