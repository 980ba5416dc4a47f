using System;
using System.Collections.Generic;
using System.Linq;
using XLog;

namespace RemoteResources
{
    /// <summary>
    /// Decides which bundles the download queue fetches: pending ones whenever the download mode
    /// allows, others on request. Safe to call from any thread; queue events arrive on the
    /// download thread.
    /// </summary>
    public class RemoteResourceManager<TBundleId, TResource> : IRemoteResourceManager<TBundleId, TResource>, IDisposable
        where TResource : RemoteResource<TBundleId>
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("RemoteResourceManager");

        private readonly IRemoteResourceBundleInitializer<TBundleId, TResource> _initializer;

        private readonly IRemoteResourceBundleUpdater<TBundleId, TResource> _updater;

        private readonly RemoteResourceBundleRepository<TBundleId, TResource> _repository;

        private readonly RemoteResourceDownloadQueue<TBundleId, TResource> _queue;

        private readonly IRemoteResourceSettings<TBundleId, TResource> _resourceSettings;

        private readonly IRemoteResourceStorage _storage;

        private readonly ProgressReporter<TBundleId> _progressReporter;

        private readonly object _sync = new object();

        private readonly HashSet<TBundleId> _pending = new HashSet<TBundleId>();

        private readonly HashSet<TBundleId> _locked = new HashSet<TBundleId>();

        /// <summary>
        /// Taken out of the queue by a download mode switch; queued again when the mode allows.
        /// </summary>
        private readonly HashSet<TBundleId> _delayed = new HashSet<TBundleId>();

        /// <summary>
        /// Cancelled or failed: still pending, but queued again only on request.
        /// </summary>
        private readonly HashSet<TBundleId> _held = new HashSet<TBundleId>();

        private readonly HashSet<TBundleId> _allowedOnMobile = new HashSet<TBundleId>();

        private DownloadMode _mode = DownloadMode.Wifi;

        public RemoteResourceManager(
            RemoteResourceManagerSettings settings,
            IRemoteResourceBundleInitializer<TBundleId, TResource> initializer,
            IRemoteResourceBundleUpdater<TBundleId, TResource> updater,
            RemoteResourceBundleRepository<TBundleId, TResource> repository,
            RemoteResourceDownloadQueue<TBundleId, TResource> queue,
            IRemoteResourceSettings<TBundleId, TResource> resourceSettings,
            IRemoteResourceStorage storage,
            ProgressReporter<TBundleId> progressReporter)
        {
            _initializer = initializer;
            _updater = updater;
            _repository = repository;
            _queue = queue;
            _resourceSettings = resourceSettings;
            _storage = storage;
            _progressReporter = progressReporter;

            _resourceSettings.Initialize();

            _queue.DownloadStarting += OnQueueDownloadStarting;
            _queue.ProgressChanged += OnQueueProgressChanged;
            _queue.Downloaded += OnRemoteResourceDownloaded;
            _queue.DownloadCanceled += OnQueueDownloadCanceled;
            _queue.DownloadFailed += OnRemoteResourceDownloadFailed;
        }

        public virtual void Dispose()
        {
            _queue.DownloadStarting -= OnQueueDownloadStarting;
            _queue.ProgressChanged -= OnQueueProgressChanged;
            _queue.Downloaded -= OnRemoteResourceDownloaded;
            _queue.DownloadCanceled -= OnQueueDownloadCanceled;
            _queue.DownloadFailed -= OnRemoteResourceDownloadFailed;
        }

        public virtual void Run(
            RemoteResourceBundle<TBundleId, TResource>[] bundles,
            IEnumerable<TBundleId> pendingBundleIds,
            IEnumerable<TBundleId> lockedBundleIds,
            bool preDownloadNextLocked = false,
            TBundleId nextUnlockedBundleId = default(TBundleId))
        {
            lock (_sync)
            {
                _pending.Clear();
                _pending.UnionWith(pendingBundleIds);
                _locked.Clear();
                _locked.UnionWith(lockedBundleIds);
                if (preDownloadNextLocked)
                {
                    _pending.Add(nextUnlockedBundleId);
                }
            }

            AddBundles(bundles);
            Schedule();
        }

        public void ProcessNewBundles(
            RemoteResourceBundle<TBundleId, TResource>[] bundles,
            IEnumerable<TBundleId> pendingBundleIds,
            IEnumerable<TBundleId> lockedBundleIds)
        {
            lock (_sync)
            {
                _pending.UnionWith(pendingBundleIds);
                _locked.UnionWith(lockedBundleIds);
            }

            AddBundles(bundles);
            Schedule();
        }

        public void ProcessNewUnlockedBundles(
            IEnumerable<TBundleId> lockedBundleIds,
            bool preDownloadNextLocked = false,
            TBundleId nextUnlockedBundleId = default(TBundleId))
        {
            lock (_sync)
            {
                var locked = new HashSet<TBundleId>(lockedBundleIds);
                _locked.ExceptWith(locked);
                _pending.UnionWith(_locked);
                _locked.Clear();
                _locked.UnionWith(locked);
                if (preDownloadNextLocked)
                {
                    _locked.Remove(nextUnlockedBundleId);
                    _pending.Add(nextUnlockedBundleId);
                }
            }

            Schedule();
        }

        public RemoteResourceStatus GetStatus(TBundleId bundleId, bool sync = true)
        {
            var bundle = _repository.Get(bundleId);
            var status = new RemoteResourceStatus
            {
                IsDownloaded = bundle != null && IsComplete(bundle),
                IsDownloading = _queue.IsDownloading(bundleId),
                IsInQueue = _queue.IsInQueue(bundleId),
            };

            var waiting = !status.IsDownloaded && !status.IsDownloading && !status.IsInQueue;
            lock (_sync)
            {
                status.IsDelayed = waiting && _delayed.Contains(bundleId);
                status.IsPending = waiting && !status.IsDelayed && _pending.Contains(bundleId);
            }
            status.HasUpdate = status.IsDownloaded && _updater.HasUpdate(bundle);
            return status;
        }

        public bool IsDownloaded(TBundleId bundleId, bool sync = true)
        {
            var bundle = _repository.Get(bundleId);
            return bundle != null && IsComplete(bundle);
        }

        public TBundleId[] GetAllBundeIds()
        {
            return _repository.Ids;
        }

        public void DownloadOrPrioritize(TBundleId bundleId, bool allowedOnMobile = false)
        {
            var bundle = _repository.Get(bundleId);
            if (bundle == null || IsComplete(bundle) || _queue.IsDownloading(bundleId))
            {
                return;
            }

            bool canDownload;
            lock (_sync)
            {
                _held.Remove(bundleId);
                _pending.Add(bundleId);
                // Asking while on mobile data is the player's consent to use it.
                if (allowedOnMobile || _mode == DownloadMode.Mobile)
                {
                    _allowedOnMobile.Add(bundleId);
                }

                canDownload = CanDownload(bundleId);
                if (canDownload)
                {
                    _delayed.Remove(bundleId);
                }
                else
                {
                    _delayed.Add(bundleId);
                }
            }

            if (canDownload)
            {
                _queue.EnqueuePriority(bundleId);
            }
            _progressReporter.SetState(ProgressState.Enqueued, bundleId);
        }

        public void CancelDownload(TBundleId bundleId)
        {
            lock (_sync)
            {
                _delayed.Remove(bundleId);
                _held.Add(bundleId);
            }
            _queue.Remove(bundleId);
            _progressReporter.SetState(ProgressState.None, bundleId);
        }

        public void Delete(TBundleId bundleId)
        {
            var bundle = _repository.Get(bundleId);
            if (bundle == null)
            {
                return;
            }

            CancelDownload(bundleId);
            foreach (var resource in bundle.Resources)
            {
                _storage.DeleteFile(resource.FileName);
                _resourceSettings.Delete(resource);
                resource.Offset = 0;
            }
            _progressReporter.Report(bundleId, 0f);
        }

        public bool Update(TBundleId bundleId)
        {
            var bundle = _repository.Get(bundleId);
            if (bundle == null || !_updater.HasUpdate(bundle))
            {
                return false;
            }

            _updater.Update(bundle);
            _progressReporter.Report(bundleId, 0f);
            DownloadOrPrioritize(bundleId);
            return true;
        }

        /// <summary>
        /// Downloads the mode no longer allows become delayed; those it allows again are queued.
        /// </summary>
        public void SwitchDownloadMode(DownloadMode mode)
        {
            var stopped = new List<TBundleId>();
            lock (_sync)
            {
                _mode = mode;
                foreach (var bundleId in _repository.Ids)
                {
                    if ((_queue.IsInQueue(bundleId) || _queue.IsDownloading(bundleId)) && !CanDownload(bundleId))
                    {
                        _delayed.Add(bundleId);
                        stopped.Add(bundleId);
                    }
                }
            }

            foreach (var bundleId in stopped)
            {
                _queue.Remove(bundleId);
            }
            Schedule();
        }

        protected virtual void OnRemoteResourceDownloaded(TBundleId bundleId)
        {
            lock (_sync)
            {
                _delayed.Remove(bundleId);
                _held.Remove(bundleId);
            }
            _progressReporter.Report(bundleId, 1f);
            _progressReporter.SetState(ProgressState.Downloaded, bundleId);
        }

        protected virtual void OnRemoteResourceDownloadFailed(TBundleId bundleId, RemoteResourceException error)
        {
            Log.Warn(string.Format("Download of bundle {0} failed", bundleId), error);
            lock (_sync)
            {
                _held.Add(bundleId);
            }
            _progressReporter.SetState(ProgressState.None, bundleId);
        }

        private void OnQueueDownloadStarting(TBundleId bundleId)
        {
            _progressReporter.SetState(ProgressState.Progressing, bundleId);
        }

        private void OnQueueProgressChanged(TBundleId bundleId, float progress)
        {
            _progressReporter.Report(bundleId, progress);
        }

        private void OnQueueDownloadCanceled(TBundleId bundleId)
        {
            bool delayed;
            lock (_sync)
            {
                delayed = _delayed.Contains(bundleId);
            }
            _progressReporter.SetState(delayed ? ProgressState.Enqueued : ProgressState.None, bundleId);
        }

        /// <summary>
        /// Initializes the bundles; a stored bundle with a forced update is reset to download it.
        /// </summary>
        private void AddBundles(RemoteResourceBundle<TBundleId, TResource>[] bundles)
        {
            var added = new List<TBundleId>();
            var downloaded = new List<TBundleId>();
            foreach (var bundle in bundles)
            {
                _initializer.InitializeBundle(bundle);
                if (IsComplete(bundle) && _updater.HasForceUpdate(bundle))
                {
                    _updater.Update(bundle);
                }
                _repository.Add(bundle);

                var size = bundle.Resources.Sum(r => (long)r.Size);
                _progressReporter.Report(bundle.Id, size > 0 ? (float)bundle.Resources.Sum(r => (long)r.Offset) / size : 0f);
                (IsComplete(bundle) ? downloaded : added).Add(bundle.Id);
            }
            _progressReporter.SetState(ProgressState.Added, added.ToArray());
            _progressReporter.SetState(ProgressState.Downloaded, downloaded.ToArray());
        }

        /// <summary>
        /// Queues every pending or delayed bundle the mode allows that is not complete, queued or
        /// held.
        /// </summary>
        private void Schedule()
        {
            var queued = new List<TBundleId>();
            lock (_sync)
            {
                foreach (var bundleId in _repository.Ids)
                {
                    if ((!_pending.Contains(bundleId) && !_delayed.Contains(bundleId)) || _held.Contains(bundleId) || !CanDownload(bundleId) ||
                        IsComplete(_repository.Get(bundleId)) || _queue.IsInQueue(bundleId) || _queue.IsDownloading(bundleId))
                    {
                        continue;
                    }

                    _delayed.Remove(bundleId);
                    _queue.EnqueueNonPriority(bundleId);
                    queued.Add(bundleId);
                }
            }
            _progressReporter.SetState(ProgressState.Enqueued, queued.ToArray());
        }

        private bool CanDownload(TBundleId bundleId)
        {
            return _mode == DownloadMode.Wifi || (_mode == DownloadMode.Mobile && _allowedOnMobile.Contains(bundleId));
        }

        private static bool IsComplete(RemoteResourceBundle<TBundleId, TResource> bundle)
        {
            return bundle.Resources.Count > 0 && bundle.Resources.All(r => r.IsDownloaded);
        }
    }
}
