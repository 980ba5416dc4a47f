// Stand-in for the Xamarin.Android host (Mono.Android): the javax.microedition.khronos EGL 1.0 and
// GL 1.0 types that the GL surface hands its renderer. No EGL runs here: these are the types and
// the EGL 1.0 constants only.
using Android.Runtime;

namespace Javax.Microedition.Khronos.Egl
{
	public sealed class EGLConfig : Java.Lang.Object
	{
	}

	public sealed class EGLContext : Java.Lang.Object
	{
	}

	public sealed class EGLDisplay : Java.Lang.Object
	{
	}

	public sealed class EGLSurface : Java.Lang.Object
	{
	}

	public static class EGL10
	{
		public const int EglSuccess = 0x3000;
		public const int EglAlphaSize = 0x3021;
		public const int EglBlueSize = 0x3022;
		public const int EglGreenSize = 0x3023;
		public const int EglRedSize = 0x3024;
		public const int EglDepthSize = 0x3025;
		public const int EglStencilSize = 0x3026;
		public const int EglNone = 0x3038;
		public const int EglRenderableType = 0x3040;

		public static EGLContext EglNoContext {
			get { return null; }
		}
	}

	public interface IEGL10 : IJavaObject
	{
		bool EglChooseConfig (EGLDisplay display, int[] attrib_list, EGLConfig[] configs, int config_size, int[] num_config);

		EGLContext EglCreateContext (EGLDisplay display, EGLConfig config, EGLContext share_context, int[] attrib_list);

		EGLSurface EglCreatePbufferSurface (EGLDisplay display, EGLConfig config, int[] attrib_list);

		bool EglDestroyContext (EGLDisplay display, EGLContext context);

		bool EglDestroySurface (EGLDisplay display, EGLSurface surface);

		bool EglGetConfigAttrib (EGLDisplay display, EGLConfig config, int attribute, int[] value);

		int EglGetError ();

		bool EglMakeCurrent (EGLDisplay display, EGLSurface draw, EGLSurface read, EGLContext context);
	}
}

namespace Javax.Microedition.Khronos.Opengles
{
	public interface IGL10 : IJavaObject
	{
	}
}
