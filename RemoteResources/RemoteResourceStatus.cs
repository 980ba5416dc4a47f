namespace RemoteResources
{
    /// <summary>
    /// A bundle's state when asked. Pending: wanted but not queued yet; Delayed: queued once but
    /// held back by the download mode.
    /// </summary>
    public class RemoteResourceStatus
    {
        public bool IsDownloaded { get; internal set; }

        public bool IsDownloading { get; internal set; }

        public bool IsInQueue { get; internal set; }

        public bool IsPending { get; internal set; }

        public bool IsDelayed { get; internal set; }

        public bool HasUpdate { get; internal set; }
    }
}
