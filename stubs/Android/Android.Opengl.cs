// Stand-in for the Xamarin.Android host (Mono.Android): android.opengl's GLSurfaceView.
// There is no GPU and no EGL here, so no GL surface is ever made and the renderer is never called.
// Its render thread still runs queued events, in order, as GLSurfaceView's thread does without a surface.
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Java.Lang;
using Javax.Microedition.Khronos.Egl;
using Javax.Microedition.Khronos.Opengles;

namespace Android.Opengl
{
	public class SurfaceView : View
	{
		readonly SurfaceHolder _holder = new SurfaceHolder ();

		public SurfaceView (Context context) : base (context)
		{
		}

		public ISurfaceHolder Holder {
			get { return _holder; }
		}

		sealed class SurfaceHolder : Object, ISurfaceHolder
		{
			public void SetFixedSize (int width, int height)
			{
			}
		}
	}

	public class GLSurfaceView : SurfaceView
	{
		readonly object _eventsLock = new object ();
		Task _events;
		IRenderer _renderer;

		public GLSurfaceView (Context context) : base (context)
		{
		}

		public bool PreserveEGLContextOnPause { get; set; }

		public void SetEGLContextFactory (IEGLContextFactory factory)
		{
			if (_renderer != null)
				throw new System.InvalidOperationException ("setRenderer has already been called for this instance.");
		}

		public void SetEGLConfigChooser (IEGLConfigChooser configChooser)
		{
			if (_renderer != null)
				throw new System.InvalidOperationException ("setRenderer has already been called for this instance.");
		}

		public void SetRenderer (IRenderer renderer)
		{
			if (_renderer != null)
				throw new System.InvalidOperationException ("setRenderer has already been called for this instance.");
			_renderer = renderer;
			_events = Task.CompletedTask;
		}

		public virtual void QueueEvent (IRunnable r)
		{
			if (r == null)
				throw new System.ArgumentNullException (nameof (r));
			lock (_eventsLock)
				_events = _events.ContinueWith (t => r.Run (), TaskScheduler.Default);
		}

		public virtual void OnPause ()
		{
		}

		public virtual void OnResume ()
		{
		}

		public interface IRenderer : IJavaObject
		{
			void OnDrawFrame (IGL10 gl);

			void OnSurfaceChanged (IGL10 gl, int width, int height);

			void OnSurfaceCreated (IGL10 gl, EGLConfig config);
		}

		public interface IEGLConfigChooser : IJavaObject
		{
			EGLConfig ChooseConfig (IEGL10 egl, EGLDisplay display);
		}

		public interface IEGLContextFactory : IJavaObject
		{
			EGLContext CreateContext (IEGL10 egl, EGLDisplay display, EGLConfig eglConfig);

			void DestroyContext (IEGL10 egl, EGLDisplay display, EGLContext context);
		}
	}
}
