/*
 * Estimates how many samples fall into an interval of intervalInTicks. It counts calls and sums
 * the elapsed ticks each call reports, and once at least MeasureIntervalInTicks ticks have
 * accumulated it publishes a new figure, returns true and starts counting afresh.
 */
namespace Evtero.Utils {
    public class Sampler {
        public Sampler(long intervalInTicks) {
            // The measuring period defaults to 1,000,000 ticks, independent of the interval passed
            // in.
            MeasureIntervalInTicks = 1000000;
            _intervalInTicks = intervalInTicks;
        }

        public long MeasureIntervalInTicks;

        public float SamplesPerInterval { get { return _samplesPerInterval; } }

        public bool Sample(long ticks) {
            _measuredSamples++;
            _measuredTicks += ticks;

            if(_measuredTicks >= MeasureIntervalInTicks) {
                // Example: 60 calls over 1,000,000 ticks with an interval of 10,000,000 give 60 *
                // 10,000,000 / 1,000,000 = 600.
                double result = _measuredSamples * _intervalInTicks;
                if(_measuredTicks != 0)
                    result /= _measuredTicks;
                _measuredTicks = 0;
                _measuredSamples = 0;
                _samplesPerInterval = (float)result;

                return true;
            }
            
            return false;
        }

        private readonly long _intervalInTicks;
        private int _measuredSamples;
        private long _measuredTicks;
        private float _samplesPerInterval;
    }
}
