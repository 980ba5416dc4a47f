/*
 * Holds Android-specific startup options, which default to OpenGL ES 2, eight sound sources, no
 * window title and a stencil of zero.
 */
namespace Evtero.Platform.Android
{
	public class AndroidPlatformOptions : PlatformOptions
	{
		public int OpenGlEsVersion;

		public bool WindowTitle;
		public int Stencil;

		public AndroidPlatformOptions()
		{
			OpenGlEsVersion = 2;
			SoundSources = 8;
			WindowTitle = false;
		}
	}
}
