/*
 * Holds HTTP options: a timeout that defaults to 60 seconds and has a 10-second floor, plus a
 * compression flag.
 */
using System;

namespace Core.Http
{
    public class HttpSettings
    {
        private const int MinimumHttpTimeoutInSeconds = 10;
        private const int DefaultHttpTimeoutInSeconds = 60;

        private TimeSpan _httpTimeout = TimeSpan.FromSeconds(DefaultHttpTimeoutInSeconds);
        public TimeSpan HttpTimeout
        {
            get { return _httpTimeout; }
            set
            {
                // Values under 10 seconds are raised to 10, e.g. 5 s is stored as 10 s; zero and
                // negative spans are raised the same way.
                if (value.TotalSeconds < MinimumHttpTimeoutInSeconds)
                {
                    _httpTimeout = TimeSpan.FromSeconds(MinimumHttpTimeoutInSeconds);
                    return;
                }
                _httpTimeout = value;
            }
        }

        public bool IsCompressionEnabled { get; set; }
    }
}
