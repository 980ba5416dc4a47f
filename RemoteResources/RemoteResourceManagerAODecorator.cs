using System.Collections.Generic;

namespace RemoteResources
{
    /// <summary>
    /// Runs every call of the manager on the given thread: commands are posted, queries with sync
    /// set wait there for their answer, the others ask the manager at once.
    /// </summary>
    public class RemoteResourceManagerAODecorator<TBundleId, TResource> : IRemoteResourceManager<TBundleId, TResource>
    {
        private readonly ThreadWithContext _thread;

        private readonly IRemoteResourceManager<TBundleId, TResource> _manager;

        public RemoteResourceManagerAODecorator(ThreadWithContext thread, IRemoteResourceManager<TBundleId, TResource> manager)
        {
            _thread = thread;
            _manager = manager;
        }

        public void Run(
            RemoteResourceBundle<TBundleId, TResource>[] bundles,
            IEnumerable<TBundleId> pendingBundleIds,
            IEnumerable<TBundleId> lockedBundleIds,
            bool preDownloadNextLocked = false,
            TBundleId nextUnlockedBundleId = default(TBundleId))
        {
            _thread.Post(() => _manager.Run(bundles, pendingBundleIds, lockedBundleIds, preDownloadNextLocked, nextUnlockedBundleId));
        }

        public void ProcessNewBundles(
            RemoteResourceBundle<TBundleId, TResource>[] bundles,
            IEnumerable<TBundleId> pendingBundleIds,
            IEnumerable<TBundleId> lockedBundleIds)
        {
            _thread.Post(() => _manager.ProcessNewBundles(bundles, pendingBundleIds, lockedBundleIds));
        }

        public void ProcessNewUnlockedBundles(
            IEnumerable<TBundleId> lockedBundleIds,
            bool preDownloadNextLocked = false,
            TBundleId nextUnlockedBundleId = default(TBundleId))
        {
            _thread.Post(() => _manager.ProcessNewUnlockedBundles(lockedBundleIds, preDownloadNextLocked, nextUnlockedBundleId));
        }

        public RemoteResourceStatus GetStatus(TBundleId bundleId, bool sync = true)
        {
            return sync ? _thread.Invoke(() => _manager.GetStatus(bundleId, false)) : _manager.GetStatus(bundleId, false);
        }

        public bool IsDownloaded(TBundleId bundleId, bool sync = true)
        {
            return sync ? _thread.Invoke(() => _manager.IsDownloaded(bundleId, false)) : _manager.IsDownloaded(bundleId, false);
        }

        public TBundleId[] GetAllBundeIds()
        {
            return _thread.Invoke(() => _manager.GetAllBundeIds());
        }

        public void DownloadOrPrioritize(TBundleId bundleId, bool allowedOnMobile = false)
        {
            _thread.Post(() => _manager.DownloadOrPrioritize(bundleId, allowedOnMobile));
        }

        public void CancelDownload(TBundleId bundleId)
        {
            _thread.Post(() => _manager.CancelDownload(bundleId));
        }

        public void Delete(TBundleId bundleId)
        {
            _thread.Post(() => _manager.Delete(bundleId));
        }

        public bool Update(TBundleId bundleId)
        {
            return _thread.Invoke(() => _manager.Update(bundleId));
        }

        public void SwitchDownloadMode(DownloadMode mode)
        {
            _thread.Post(() => _manager.SwitchDownloadMode(mode));
        }
    }
}
