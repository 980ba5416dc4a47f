using System;

namespace RemoteResources
{
    public class DownloadWorkerSettings
    {
        public DownloadWorkerSettings(TimeSpan httpTimeout, bool setReadTimeout, TimeSpan readTimeout, bool chunkedDownload, bool forceCancelReadOnTokenCancel)
        {
            HttpTimeout = httpTimeout;
            SetReadTimeout = setReadTimeout;
            ReadTimeout = readTimeout;
            ChunkedDownload = chunkedDownload;
            ForceCancelReadOnTokenCancel = forceCancelReadOnTokenCancel;
        }

        /// <summary>
        /// Limit for a request until its response headers arrive.
        /// </summary>
        public TimeSpan HttpTimeout { get; private set; }

        /// <summary>
        /// Whether each read of a response body is limited by ReadTimeout.
        /// </summary>
        public bool SetReadTimeout { get; private set; }

        public TimeSpan ReadTimeout { get; private set; }

        /// <summary>
        /// Whether a file is fetched in ranged requests of one chunk each instead of one request.
        /// </summary>
        public bool ChunkedDownload { get; private set; }

        /// <summary>
        /// Whether cancelling closes the response body, so a read that ignores the token ends.
        /// </summary>
        public bool ForceCancelReadOnTokenCancel { get; private set; }
    }
}
