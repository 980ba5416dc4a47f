/*
 * Builds the voice, sound resource and submix managers over the platform's audio device and
 * disposes all three together.
 */
using Evtero.Platform;

namespace Evtero.Audio
{
	public class AudioSupport : Disposable
	{
		public readonly IAudioDevice AudioDevice;
		public readonly VoiceManager VoiceManager;
		public readonly SubmixVoiceManager SubmixVoiceManager;
		public readonly SoundResourceManager SoundResourceManager;

		public AudioSupport(IPlatform platform)
		{
			AudioDevice = platform.AudioDevice;
			// The voice manager receives the platform's SoundSources option along with the device.
			VoiceManager = new VoiceManager(AudioDevice, platform.Options.SoundSources);
			SoundResourceManager = new SoundResourceManager(AudioDevice);
			SubmixVoiceManager = new SubmixVoiceManager(AudioDevice);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The device itself comes from the platform and is not disposed here.
				VoiceManager.Dispose();
				SoundResourceManager.Dispose();
				SubmixVoiceManager.Dispose();
			}
		}
	}
}
