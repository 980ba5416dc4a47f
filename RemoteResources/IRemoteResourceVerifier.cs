namespace RemoteResources
{
    public interface IRemoteResourceVerifier
    {
        /// <summary>
        /// Checks the stored file of the resource; a thorough check may read all of it.
        /// </summary>
        bool Verify<TBundleId>(IDownloadable<TBundleId> resource, bool thorough);
    }
}
