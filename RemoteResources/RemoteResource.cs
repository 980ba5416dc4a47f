namespace RemoteResources
{
    public class RemoteResource<TBundleId> : IDownloadable<TBundleId>
    {
        public TBundleId BundleId { get; set; }

        public string Url { get; set; }

        public string FileName { get; set; }

        public int Offset { get; set; }

        public int Size { get; set; }

        /// <summary>
        /// Complete once the stored bytes reach a known size.
        /// </summary>
        public bool IsDownloaded
        {
            get { return Size > 0 && Offset >= Size; }
        }
    }
}
