/*
 * Abstract intermediate voice that source voices can route their output into through OutputVoice.
 */
namespace Evtero.Audio
{
	public abstract class SubmixVoice : AudioVoice
	{
		protected SubmixVoice(IAudioDevice device) : base(device)
		{
		}
	}
}
