namespace RemoteResources
{
    /// <summary>
    /// Fills a bundle with its remote resources, marking those already stored.
    /// </summary>
    public interface IRemoteResourceBundleInitializer<TBundleId, TResource>
    {
        void InitializeBundle(RemoteResourceBundle<TBundleId, TResource> bundle);
    }
}
