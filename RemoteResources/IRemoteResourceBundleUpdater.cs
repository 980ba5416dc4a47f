namespace RemoteResources
{
    /// <summary>
    /// Tells whether a stored bundle has a newer version and resets it so that version is
    /// downloaded.
    /// </summary>
    public interface IRemoteResourceBundleUpdater<TBundleId, TResource>
    {
        bool HasUpdate(RemoteResourceBundle<TBundleId, TResource> bundle);

        bool HasForceUpdate(RemoteResourceBundle<TBundleId, TResource> bundle);

        void Update(RemoteResourceBundle<TBundleId, TResource> bundle);
    }
}
