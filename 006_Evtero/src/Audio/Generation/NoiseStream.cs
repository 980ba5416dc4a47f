/*
 * Produces white noise for one channel: every call ignores the sample index and returns a
 * uniformly random value in [-1, 1).
 */
using System;

namespace Evtero.Audio.Generation
{
    public class NoiseStream : IChannelStream
    {
        private readonly Random _random;

        public NoiseStream(Random random)
        {
            _random = random;
        }

        public float ReadSample(int sample)
        {
            return (float) _random.NextDouble() * 2 - 1;
        }
    }
}
