/*
 * Resource counterpart of AudioObject, holding the audio device it belongs to.
 */
namespace Evtero.Audio
{
	public abstract class AudioResource : DisposableResource
	{
		public readonly IAudioDevice AudioDevice;

		protected AudioResource(IAudioDevice audioDevice)
		{
			AudioDevice = audioDevice;
		}
	}
}
