/*
 * Base for disposable audio objects bound to the device that created them.
 */
namespace Evtero.Audio
{
	public abstract class AudioObject : Disposable
	{
		public readonly IAudioDevice AudioDevice;

		protected AudioObject(IAudioDevice audioDevice)
		{
			AudioDevice = audioDevice;
		}
	}
}
