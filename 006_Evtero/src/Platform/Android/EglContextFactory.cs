/*
 * Creates the GL view's primary EGL context together with a secondary context that shares its
 * objects and is paired with a 1x1 pbuffer. CreateContext picks the highest client version that
 * succeeds and raises SecondaryContextCreated. DestroyContext raises SecondaryContextDestroyed
 * before destroying both contexts and the pbuffer.
 */
using System;
using Android.Opengl;
using AndroidOS = Android.OS;
using Javax.Microedition.Khronos.Egl;

namespace Evtero.Platform.Android
{
	public class EglContextFactory : Java.Lang.Object, GLSurfaceView.IEGLContextFactory
	{
		public event Action<IEGL10, EGLDisplay, EGLContext, EGLSurface> SecondaryContextCreated;
		
		public event Action SecondaryContextDestroyed;
		
		const int EglContextClientVersion = 0x3098;
		const int EglRenderableType = 0x3040;
		const int EglOpenglEs3BitKhr = 0x40;
		
		/// <summary>
		/// EGL attribute lists are key/value pairs closed by the termination value.
		/// </summary>
		private static readonly int[] SurfaceAttrubutes =
		{
			0x3057, 1, // width
			0x3056, 1, // height
			12344 // termination
		};

		/// <summary>
		/// Slot 1 holds the client version, which CreateContext overwrites and Version reads back,
		/// so Version is 0 until a context exists.
		/// </summary>
		private readonly int[] _contextAttributes =
		{
			EglContextClientVersion, 0,
			12344
		};

		private readonly int[] _value = new int[1];
		
		private readonly int _glVersion;
		private EGLContext _secondaryContext;
		private EGLSurface _secondarySurface;
		
		public EglContextFactory(int glVersion)
		{
			_glVersion = glVersion;
		}

		public int Version
		{
			get { return _contextAttributes[1]; }
		}

		public EGLContext CreateContext(IEGL10 egl, EGLDisplay display, EGLConfig config)
		{
			egl.EglGetConfigAttrib(display, config, EglRenderableType, _value);
			_contextAttributes[1] = _glVersion;
			// On JellyBeanMr1 and older, a config that does not advertise the ES3 bit is held to
			// version 2.
			if (AndroidOS.Build.VERSION.SdkInt <= AndroidOS.BuildVersionCodes.JellyBeanMr1 &&  (_value[0] & EglOpenglEs3BitKhr) == 0)
			{
				_contextAttributes[1] = 2;  // Force gles2.
			}
			EGLContext eglContext = null;
			// Each failure lowers the version by one and retries. A request for 3 tries 3, then 2;
			// if 2 also fails, the version reaches 1 and NotSupportedException is thrown.
			while (eglContext == null)
			{
				eglContext= egl.EglCreateContext(display, config, EGL10.EglNoContext, _contextAttributes);
				if (egl.EglGetError() != EGL10.EglSuccess)
				{
					eglContext = null;
					_contextAttributes[1]--;
					if (_contextAttributes[1] <= 1)
					{
						throw new NotSupportedException();
					}
				}
			}

			// Passing the primary context as the share context lets objects created on the
			// secondary context be used when rendering.
			_secondaryContext = egl.EglCreateContext(display, config, eglContext, _contextAttributes);
				
			_secondarySurface = egl.EglCreatePbufferSurface(display, config, SurfaceAttrubutes);
			if (SecondaryContextCreated != null)
			{
				SecondaryContextCreated(egl, display, _secondaryContext, _secondarySurface);
			}
			return eglContext;
		}

		public void DestroyContext(IEGL10 egl, EGLDisplay display, EGLContext context)
		{
			// Listeners are told first, so the background worker stops before its context is
			// destroyed.
			if (SecondaryContextDestroyed != null)
			{
				SecondaryContextDestroyed();
			}
			egl.EglDestroyContext(display, _secondaryContext);
			egl.EglDestroyContext(display, context);
			egl.EglDestroySurface(display, _secondarySurface);
		}
	}
}
