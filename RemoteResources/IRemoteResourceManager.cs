using System.Collections.Generic;

namespace RemoteResources
{
    /// <summary>
    /// Keeps the bundles a player may use downloaded. Pending bundles are downloaded when the
    /// download mode allows; locked ones only on request. With sync set, a query answers after
    /// the calls made before it.
    /// </summary>
    public interface IRemoteResourceManager<TBundleId, TResource>
    {
        void Run(
            RemoteResourceBundle<TBundleId, TResource>[] bundles,
            IEnumerable<TBundleId> pendingBundleIds,
            IEnumerable<TBundleId> lockedBundleIds,
            bool preDownloadNextLocked = false,
            TBundleId nextUnlockedBundleId = default(TBundleId));

        void ProcessNewBundles(
            RemoteResourceBundle<TBundleId, TResource>[] bundles,
            IEnumerable<TBundleId> pendingBundleIds,
            IEnumerable<TBundleId> lockedBundleIds);

        /// <summary>
        /// Bundles locked before and missing from lockedBundleIds become pending.
        /// </summary>
        void ProcessNewUnlockedBundles(
            IEnumerable<TBundleId> lockedBundleIds,
            bool preDownloadNextLocked = false,
            TBundleId nextUnlockedBundleId = default(TBundleId));

        RemoteResourceStatus GetStatus(TBundleId bundleId, bool sync = true);

        bool IsDownloaded(TBundleId bundleId, bool sync = true);

        TBundleId[] GetAllBundeIds();

        /// <summary>
        /// Queues the bundle first. allowedOnMobile lets it go on after a switch to mobile data.
        /// </summary>
        void DownloadOrPrioritize(TBundleId bundleId, bool allowedOnMobile = false);

        void CancelDownload(TBundleId bundleId);

        /// <summary>
        /// Removes the stored files of the bundle.
        /// </summary>
        void Delete(TBundleId bundleId);

        /// <summary>
        /// Starts downloading the bundle's update; false when it has none.
        /// </summary>
        bool Update(TBundleId bundleId);

        void SwitchDownloadMode(DownloadMode mode);
    }
}
