/*
 * Hosts the engine's OpenGL ES rendering in an Android GLSurfaceView and links window, input and
 * lifecycle handling between the main thread and the GL thread. The constructor installs a custom
 * context factory and config chooser. On the GL thread, OnSurfaceCreated binds the game thread
 * environment and synchronization context, starts the background loading worker and raises
 * ContextReady. Each OnDrawFrame then runs posted work and raises BeginFrame, RenderFrame and
 * SwappingBuffers in that order. Setters that touch the UI marshal onto the main thread
 * environment, and destroying the context stops the worker and raises ContextLost.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Opengl;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;
using Evtero.Events;
using Evtero.Input;
using Evtero.Internal.OpenGL;
using Evtero.Platform.Android.Input;
using OpenTK.Graphics.ES20;
using Javax.Microedition.Khronos.Egl;
using Javax.Microedition.Khronos.Opengles;
using AndroidOS = Android.OS;
using AndroidUtil = Android.Util;
using AndroidView = Android.Views.View;

namespace Evtero.Platform.Android
{
	public sealed class AndroidView : GLSurfaceView, GLSurfaceView.IRenderer, IOpenGlGameView, View.IOnSystemUiVisibilityChangeListener
	{
		public event Action ContextReady;

		public event Action ContextLost;

		public event Action<DisplayMode> DisplayModeChange;
		
		public event Action<OpenGlAbstractTargetView> BeginFrame;
		
		public event Action RenderFrame;

		public event Action SwappingBuffers;

		public event Action ExitRequested;

		public event Action<Evtero.Events.KeyEvent> KeyDown;

		public event Action<Evtero.Events.KeyEvent> KeyUp;
		
		private readonly int _stencil;
		private readonly uint _rateDivider;

		private readonly IThreadEnvironment _mainThreadEnvironment;
		private readonly IThreadEnvironment _gameThreadEnvironment;
		private readonly BackgroundWorker _backgroundWorker;

		/// <summary>
		/// This synchronization context is installed on the GL thread, and work posted to it runs
		/// at the start of each OnDrawFrame.
		/// </summary>
		private readonly ThreadSyncContext _glViewContext;
		private readonly InputConnection _inputConnection;

		private readonly Activity _activity;
		private readonly EglContextFactory _contextFactory;
		
		/// <summary>
		/// Starts as the secondary graphics environment, but is replaced by the game thread
		/// environment if the secondary context cannot be made current.
		/// </summary>
		private IThreadEnvironment _loadingThreadEnvironment;
		private OpenGlAbstractTargetView _frameBufferView;
		/// <summary>
		/// Cached from GetScreenSize and used for the fixed surface size, OnMeasure and the first
		/// display mode; it is refreshed on configuration changes.
		/// </summary>
		private Size _screenSize;
		private DisplayMode _currentMode;
		private bool _fullscreen;
		private bool _disposed;
		public InputTypes InputType;
		
		public AndroidView(IThreadEnvironment mainThreadEnvironment, AndroidActivity activity, AndroidPlatformOptions platformOptions) :
			base(activity)
		{
			_glViewContext = new ThreadSyncContext();
			_mainThreadEnvironment = mainThreadEnvironment;
			_gameThreadEnvironment = new GameThreadEnvironment();
			_loadingThreadEnvironment = new SecondGfxThreadEnvironment(_gameThreadEnvironment);
			_inputConnection = new InputConnection(this);
			
			_backgroundWorker = new BackgroundWorker(_gameThreadEnvironment, _loadingThreadEnvironment);

			_stencil = platformOptions.Stencil;
			_rateDivider = platformOptions.RefreshRateDivider;
			
			_activity = activity;
			
			// Android requires window features to be requested before content is set, so this
			// happens during construction.
			_activity.Window.RequestFeature(WindowFeatures.NoTitle);
			_activity.Window.DecorView.SetOnSystemUiVisibilityChangeListener(this);
			_screenSize = GetScreenSize();
			Holder.SetFixedSize(_screenSize.Width, _screenSize.Height);

			Focusable = true;
			FocusableInTouchMode = true;

			// Asks the view to keep its EGL context across pause, so GPU resources need not be
			// rebuilt on resume.
			PreserveEGLContextOnPause = true;

			var eglConfigChooser = new EglConfigChooser(_stencil);
			_contextFactory = new EglContextFactory(platformOptions.OpenGlEsVersion);
			// These handlers are attached before the factory is installed, so they are in place
			// when the GL thread first creates the context.
			_contextFactory.SecondaryContextCreated += _contextFactory_SecondaryContextCreated;
			_contextFactory.SecondaryContextDestroyed += _contextFactory_SecondaryContextDestroyed;
			SetEGLContextFactory(_contextFactory);
			SetEGLConfigChooser(eglConfigChooser);
			SetRenderer(this);
		}

		public ScreenOrientation SupportedOrientation
		{
			set
			{
				_mainThreadEnvironment.MarshalAsync((ScreenOrientation orientation) =>
				{
					// Runs on the main thread; the handle checks skip the change if the view or
					// its activity has already been released on the Java side.
					if (Handle != System.IntPtr.Zero && Context.Handle != System.IntPtr.Zero)
					{
						((Activity)Context).RequestedOrientation = ConvertOrientation(orientation);
					}
				},value);
			}
		}

		private static global::Android.Content.PM.ScreenOrientation ConvertOrientation(ScreenOrientation orientation)
		{
			// Any value without a case, such as Unsupported, maps to Unspecified.
			global::Android.Content.PM.ScreenOrientation result = global::Android.Content.PM.ScreenOrientation.Unspecified;
			switch (orientation)
			{
				case ScreenOrientation.LandscapeLeft:
					result = global::Android.Content.PM.ScreenOrientation.Landscape;
					break;
				case ScreenOrientation.LandscapeRight:
					result = global::Android.Content.PM.ScreenOrientation.ReverseLandscape;
					break;
				case ScreenOrientation.LandscapeSensor:
					result = global::Android.Content.PM.ScreenOrientation.SensorLandscape;
					break;
				case ScreenOrientation.PortraitUp:
					result = global::Android.Content.PM.ScreenOrientation.Portrait;
					break;
				case ScreenOrientation.PortraitDown:
					result = global::Android.Content.PM.ScreenOrientation.ReversePortrait;
					break;
				case ScreenOrientation.PortraitSensor:
					result = global::Android.Content.PM.ScreenOrientation.SensorPortrait;
					break;
				case ScreenOrientation.All:
					result = global::Android.Content.PM.ScreenOrientation.Sensor;
					break;
			}
			return result;
		}

		private void _contextFactory_SecondaryContextDestroyed()
		{
			// The context factory raises this just before it destroys the contexts, so the worker
			// stops while its shared context still exists.
			_backgroundWorker.Stop();
			if (ContextLost != null)
			{
				ContextLost();
			}
		}

		private void _contextFactory_SecondaryContextCreated(IEGL10 egl, EGLDisplay display, EGLContext context, EGLSurface surface)
		{
			// This callback runs when the worker thread starts, and OnSurfaceCreated starts the
			// worker after the context is created, so the callback is set first. If binding the
			// secondary context fails, LoadingThreadEnvironment reports the game thread
			// environment instead.
			_backgroundWorker.ThreadStartedCallback = () =>
			{
				if (!egl.EglMakeCurrent(display, surface, surface, context))
				{
					_loadingThreadEnvironment = _gameThreadEnvironment;
				}
			};
		}

		private SystemUiFlags FullscreenFlags
		{
			get
			{
				// The two flag sets differ only in HideNavigation, which is added on KitKat and
				// later.
				if (AndroidOS.Build.VERSION.SdkInt >= AndroidOS.BuildVersionCodes.Kitkat)
				{
					return SystemUiFlags.LayoutStable | SystemUiFlags.LayoutHideNavigation | SystemUiFlags.LayoutFullscreen | SystemUiFlags.HideNavigation | SystemUiFlags.Fullscreen | SystemUiFlags.ImmersiveSticky;
				}
				return SystemUiFlags.LayoutStable | SystemUiFlags.LayoutHideNavigation | SystemUiFlags.LayoutFullscreen | SystemUiFlags.Fullscreen | SystemUiFlags.ImmersiveSticky;
			}
		}

		private SystemUiFlags NotFullscreenFlags
		{
			get
			{
				// Only the layout flags are kept, so content stays laid out under the system bars
				// while the bars are visible.
				return SystemUiFlags.LayoutStable | SystemUiFlags.LayoutHideNavigation | SystemUiFlags.LayoutFullscreen;
			}
		}

		public InputConnection InputConnection
		{
			get { return _inputConnection; }
		}

		public Size GetScreenSize()
		{
			var p = new global::Android.Graphics.Point(0, 0);
			// KitKat and later report the full physical size, including system decorations; older
			// versions fall back to the usable size or to the display metrics.
			if (AndroidOS.Build.VERSION.SdkInt >= AndroidOS.BuildVersionCodes.Kitkat)
			{
				_activity.WindowManager.DefaultDisplay.GetRealSize(p);
			}
			else if (AndroidOS.Build.VERSION.SdkInt >= AndroidOS.BuildVersionCodes.HoneycombMr2)
			{
				_activity.WindowManager.DefaultDisplay.GetSize(p);
			}
			else
			{
				var d = new DisplayMetrics();
				_activity.WindowManager.DefaultDisplay.GetMetrics(d);
				p.X = d.WidthPixels;
				p.Y = d.HeightPixels;
			}

			// For two specific device models, the reported size is reduced by a fixed offset.
			if (Build.Manufacturer == "Amazon" && Build.Model == "Kindle Fire")
			{
				HandleOffset(p, 20);
			}
			else if (Build.Manufacturer == "samsung" && Build.Model == "SM-N915FY")
			{
				HandleOffset(p, 68);
			}
			
			return new Size(p.X, p.Y);
		}

		private void HandleOffset(global::Android.Graphics.Point p, int offset)
		{
			// The offset comes off the shorter side: a 1280x800 size with offset 20 becomes
			// 1280x780.
			if (p.X > p.Y)
			{
				p.Y -= offset;
			}
			else
			{
				p.X -= offset;
			}
		}

		public override void QueueEvent(IRunnable r)
		{
			// After disposal, queued work is silently dropped.
			if (_disposed)
			{
				return;
			}
			base.QueueEvent(r);
		}

		protected override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			// After a rotation or other configuration change, the size is recomputed and forced
			// onto the surface and the layout, because OnMeasure reports only this cached size.
			_screenSize = GetScreenSize();
			Holder.SetFixedSize(_screenSize.Width, _screenSize.Height);
			Layout(0, 0, _screenSize.Width, _screenSize.Height);
		}

		public override IInputConnection OnCreateInputConnection(EditorInfo outAttrs)
		{
			// The keyboard shows a Done action and no full-screen extract UI; the input type comes
			// from the public InputType field.
			outAttrs.ImeOptions = ImeFlags.NoExtractUi | (ImeFlags)ImeAction.Done;
			outAttrs.InputType = InputType;
			return _inputConnection;
		}

		private ScreenOrientation GetOrientation()
		{
			var o = _activity.WindowManager.DefaultDisplay.Rotation;
			var orientation = ScreenOrientation.Unsupported;
			// Each of the four rotations maps to one orientation, and any other value stays
			// Unsupported.
			switch (o)
			{
				case SurfaceOrientation.Rotation90:
					orientation = ScreenOrientation.LandscapeLeft;
					break;
				case SurfaceOrientation.Rotation0:
					orientation = ScreenOrientation.PortraitUp;
					break;
				case SurfaceOrientation.Rotation270:
					orientation = ScreenOrientation.LandscapeRight;
					break;
				case SurfaceOrientation.Rotation180:
					orientation = ScreenOrientation.PortraitDown;
					break;
			}
			return orientation;
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			// The measure specs are ignored, and the view always claims the cached screen size.
			SetMeasuredDimension(_screenSize.Width, _screenSize.Height);
		}
	
		public override bool OnKeyDown(Keycode keyCode, global::Android.Views.KeyEvent e)
		{
			// Returning IsAccepted lets a key that no handler accepted fall through to the
			// activity's default handling.
			var ke = new Evtero.Events.KeyEvent(Map(e.KeyCode),GetStateFor(e.Action));
			if (KeyDown != null)
			{
				KeyDown(ke);
			}
			return ke.IsAccepted;
		}

		public override bool OnKeyUp(Keycode keyCode, global::Android.Views.KeyEvent e)
		{
			var ke = new Evtero.Events.KeyEvent(Map(e.KeyCode), GetStateFor(e.Action));
			if (KeyUp != null)
			{
				KeyUp(ke);
			}
			return ke.IsAccepted;
		}

		public void Run()
		{
		}

		public void RunOneFrame()
		{
		}

		public void Exit()
		{
			// Runs on the main thread, pausing the GL view before ExitRequested listeners are
			// told.
			_mainThreadEnvironment.MarshalAsync(() =>
				{
					OnPause();
					if (ExitRequested != null)
					{
						ExitRequested();
					}
				});
		}

		public void Pause()
		{
			// The game thread is the GL thread, and pausing the view from that thread would wait
			// on itself, so such calls are posted to the main thread. Calls from other threads run
			// directly.
			if (System.Environment.CurrentManagedThreadId == _gameThreadEnvironment.ManagedThreadId)
			{
				_mainThreadEnvironment.MarshalAsync(OnPause);
			}
			else
			{
				OnPause();
			}
		}

		public void Resume()
		{
			if (System.Environment.CurrentManagedThreadId == _gameThreadEnvironment.ManagedThreadId)
			{
				_mainThreadEnvironment.MarshalAsync(OnResume);
			}
			else
			{
				OnResume();
			}

		}

		public uint RefreshRateDivider
		{
			get
			{
				return _rateDivider;
			}
		}

		public bool KeepScreenOn
		{
			set
			{
				_mainThreadEnvironment.MarshalAsync(() =>
				{
					if (value)
					{
						_activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
					}
					else
					{
                        _activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
					}
				});
			}
		}

		public bool Fullscreen
		{
			get
			{
				return _fullscreen;
			}
			set
			{
				// The field is set at once so the getter reflects it. The window flags are applied
				// later on the main thread, using whatever the field holds at that time.
				_fullscreen = value;
				_mainThreadEnvironment.MarshalAsync(() =>
				{
					if (_fullscreen)
					{
						_activity.Window.AddFlags(WindowManagerFlags.Fullscreen);
					}
					else
					{
						_activity.Window.ClearFlags(WindowManagerFlags.Fullscreen);
					}
					UpdateSystemUiVisibility();
				});
			}
		}

		public float ViewRefreshRate
		{
			get
			{
				// A fixed value; the display's real refresh rate is not queried.
				return 60;
			}
		}

		public DisplayMode CurrentDisplayMode
		{
			get { return _currentMode; }
		}

		public void UpdateSystemUiVisibility()
		{
			// System UI visibility flags need Honeycomb or later, so older versions are left
			// unchanged.
			if(AndroidOS.Build.VERSION.SdkInt >= AndroidOS.BuildVersionCodes.Honeycomb)
			{
				if (_fullscreen)
				{
					_activity.Window.DecorView.SystemUiVisibility = (StatusBarVisibility)FullscreenFlags;
				}
				else
				{
					_activity.Window.DecorView.SystemUiVisibility = (StatusBarVisibility)NotFullscreenFlags;
				}
			}
		}

		public OpenGlAbstractTargetView FrameBufferView
		{
			get { return _frameBufferView; }
		}

		public int OpenGLContextClientVersion 
		{
			get
			{
				return _contextFactory.Version; 
			}
		}

		public void OnSystemUiVisibilityChange(StatusBarVisibility visibility)
		{
			// Reapplies the chosen flags whenever the system changes visibility, so bars hidden in
			// fullscreen are hidden again after they appear.
			UpdateSystemUiVisibility();
		}

		public void OnDrawFrame(IGL10 gl)
		{
			// Continuations posted to the GL synchronization context run here, before any frame
			// event.
			_glViewContext.Process();
			if (BeginFrame != null)
			{
				BeginFrame(_frameBufferView);
			}
			if (RenderFrame != null)
			{
				RenderFrame();
			}
			if (SwappingBuffers != null)
			{
				SwappingBuffers();
			}
		}

		public void OnSurfaceChanged(IGL10 gl, int width, int height)
		{
			// The view targets whichever framebuffer is bound on the GL thread at this point, now
			// with the new surface size.
			_frameBufferView = new OpenGlFrameBufferView(FrameBufferId, width, height);
			_currentMode = new DisplayMode(width, height, GetOrientation(), _stencil);
			if (DisplayModeChange != null)
			{
				DisplayModeChange(_currentMode);
			}
		}

		public void OnSurfaceCreated(IGL10 gl, EGLConfig config)
		{
			// The worker starts here so that its thread-start callback, set during context
			// creation, can bind the secondary context.
			_backgroundWorker.Start();
			// Installing the context and assigning both environments here makes the GL thread the
			// game thread, which is the thread Pause and Resume compare against.
			SynchronizationContext.SetSynchronizationContext(_glViewContext);
			_glViewContext.AssignThread();
			_gameThreadEnvironment.AssignThread();

			// The first mode uses the cached screen size. OnSurfaceChanged later replaces it with
			// the real surface size and raises DisplayModeChange.
			_frameBufferView = new OpenGlFrameBufferView(FrameBufferId, _screenSize.Width, _screenSize.Height);
			_currentMode = new DisplayMode(_screenSize.Width, _screenSize.Height, GetOrientation(), _stencil);
			if (ContextReady != null)
			{
				ContextReady();
			}
		}

		private unsafe int FrameBufferId
		{
			get
			{
				int r;
				// Reads the current framebuffer binding, so it needs a current GL context and is
				// only meaningful on the GL thread.
				GL.GetInteger(GetPName.FramebufferBinding, &r);
				return r;
			}
		}

		public IThreadEnvironment MainThreadEnvironment
		{
			get { return _mainThreadEnvironment; }
		}

		public IThreadEnvironment GameThreadEnvironment
		{
			get { return _gameThreadEnvironment; }
		}

		public IThreadEnvironment LoadingThreadEnvironment
		{
			get { return _loadingThreadEnvironment; }
		}

		protected override void Dispose(bool disposing)
		{
			// This is set before base disposal so QueueEvent and DisposeInRenderThread stop
			// queuing work from here on.
			_disposed = true;
			if (disposing)
			{
				_backgroundWorker.Dispose();
			}
			base.Dispose(disposing);
		}

		public void DisposeInRenderThread(System.IDisposable disposable)
		{           
			// After disposal QueueEvent drops the runnable, so nothing is queued or waited for.
			if (disposable != null && !_disposed)
			{
				// The caller blocks until the GL thread has run the dispose, so this must be
				// called from a thread other than the GL thread.
				using (var runnable = new DisposeRunnable(disposable))
				{
					QueueEvent(runnable);
					runnable.WaitOne();
				}
			}
		}

		public static KeyState GetStateFor(KeyEventActions action)
		{
			KeyState ks;
			// Multiple is treated as Up, and any other action gives Unknown.
			switch (action)
			{
				case KeyEventActions.Down:
					ks = KeyState.Down;
					break;
				case KeyEventActions.Up:
				case KeyEventActions.Multiple:
					ks = KeyState.Up;
					break;
				default:
					ks = KeyState.Unknown;
					break;
			}
			return ks;
		}

		public static Keys Map(Keycode keycode)
		{
			Keys result = Keys.Unknown;
			// Only four keycodes are mapped, with Escape also reported as Back; every other
			// keycode becomes Unknown.
			switch (keycode)
			{
				case Keycode.Enter:
					result = Keys.Enter;
					break;
				case Keycode.Back:
					result = Keys.Back;
					break;
				case Keycode.Escape:
					result = Keys.Back;
					break;
				case Keycode.Space:
					result = Keys.Space;
					break;
			}
			return result;
		}
	}
}
