namespace RemoteResources
{
    /// <summary>
    /// One file fetched from Url into FileName of a storage. Offset is the number of bytes
    /// already stored; a Size of 0 means the size is not known yet.
    /// </summary>
    public interface IDownloadable<TBundleId>
    {
        TBundleId BundleId { get; }

        string Url { get; }

        string FileName { get; }

        int Offset { get; }

        int Size { get; }
    }
}
