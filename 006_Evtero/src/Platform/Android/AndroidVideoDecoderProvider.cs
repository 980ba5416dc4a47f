/*
 * Builds on the default video decoder provider with a 5120-byte I/O buffer by default. Its
 * constructor also selects a sound system in the native video binding.
 */
using Evtero.Internal.NativeBindings.Bink;
using Evtero.Media;

namespace Evtero.Platform.Android
{
	public class AndroidVideoDecoderProvider : DefaultVideoDecoderProvider
	{
		public AndroidVideoDecoderProvider(int ioBufferSize = 5120):base(ioBufferSize)
		{
			BinkNativeWrapper.NativeMethods.BinkSetSoundSystem2(BinkNativeWrapper.NativeMethods.BinkOpenRADSS2, 0, 0);
		}
	}
}
