/*
 * Pairs an audio buffer with its PCM format, adding a reference to the buffer on construction and
 * releasing it on dispose, so several resources can share one buffer.
 */
using Evtero.Utils;

namespace Evtero.Audio
{
	public class SoundResource : AudioResource
	{
		public readonly PcmFormat Format;
		public readonly AudioBuffer AudioBuffer;

		public SoundResource(IAudioDevice device, PcmFormat format, AudioBuffer audioBuffer)
			: base(device)
		{
			Format = format;
			AudioBuffer = audioBuffer;
			AudioBuffer.AddReference();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				AudioBuffer.Release();
			base.Dispose(disposing);
		}
	}
}
