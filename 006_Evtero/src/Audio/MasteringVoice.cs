/*
 * Abstract voice type that the device exposes through MasteringVoice and disposes along with
 * itself.
 */
namespace Evtero.Audio
{
	public abstract class MasteringVoice : AudioVoice
	{
		protected MasteringVoice(IAudioDevice device)
			: base(device)
		{
		}
	}
}
