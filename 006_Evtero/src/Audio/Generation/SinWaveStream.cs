/*
 * Sine channel: the constructor precomputes radians per sample, 2π·frequency/sampleRate, and
 * ReadSample returns the sine of sample × that step.
 */
using System;

namespace Evtero.Audio.Generation
{
    public class SinWaveStream : IChannelStream
    {
        private readonly float _kf;

        public SinWaveStream(int sampleRate, float frequence)
        {
            _kf = 2*(float)Math.PI*frequence/sampleRate;
        }

        public float ReadSample(int sample)
        {
            return (float) Math.Sin(sample * _kf);
        }
    }
}
