/*
 * Saw wave channel: ReadSample takes the fractional part of sample × frequency / sampleRate and
 * maps each period's phase 0..1 linearly onto -1..1.
 */
namespace Evtero.Audio.Generation
{
    public class SawWaveStream : IChannelStream
    {
        private readonly float _invPeriod;

        public SawWaveStream(int sampleRate, float frequence)
        {
            _invPeriod = frequence / sampleRate;
        }

        public float ReadSample(int sample)
        {
            float x = sample * _invPeriod;
            return (x - (int) x) * 2 - 1;
        }
    }
}
