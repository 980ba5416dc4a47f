/*
 * Square wave channel: the phase is the fractional part of sample × frequency / sampleRate. The
 * first half of each period gives -1 and the second half +1.
 */
namespace Evtero.Audio.Generation
{
    public class SquareWaveStream : IChannelStream
    {
        private readonly float _invPeriod;

        public SquareWaveStream(int sampleRate, float frequence)
        {
            _invPeriod = frequence / sampleRate;
        }

        public float ReadSample(int sample)
        {
            float x = sample * _invPeriod;
            return x - (int)x < 0.5 ? -1 : 1;
        }
    }
}
