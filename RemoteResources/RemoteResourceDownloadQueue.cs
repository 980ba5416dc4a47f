using System;
using System.Collections.Generic;
using System.Threading;
using XLog;

namespace RemoteResources
{
    /// <summary>
    /// Downloads queued bundles of the repository one at a time on the given thread, where its
    /// events are raised. The bundle being downloaded is not counted as in the queue.
    /// </summary>
    public class RemoteResourceDownloadQueue<TBundleId, TResource>
        where TResource : RemoteResource<TBundleId>
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("RemoteResourceDownloadQueue");

        private readonly ThreadWithContext _thread;

        private readonly RemoteResourceBundleRepository<TBundleId, TResource> _repository;

        private readonly RemoteResourceDownloader<TBundleId, TResource> _downloader;

        private readonly LinkedList<TBundleId> _queue = new LinkedList<TBundleId>();

        private readonly EqualityComparer<TBundleId> _comparer = EqualityComparer<TBundleId>.Default;

        private bool _isRunning;

        private bool _isDownloading;

        private TBundleId _current;

        private CancellationTokenSource _cancellation;

        public RemoteResourceDownloadQueue(
            ThreadWithContext thread,
            RemoteResourceBundleRepository<TBundleId, TResource> repository,
            RemoteResourceDownloader<TBundleId, TResource> downloader)
        {
            _thread = thread;
            _repository = repository;
            _downloader = downloader;
        }

        public event Action<TBundleId> DownloadStarting = delegate { };

        public event Action<TBundleId, float> ProgressChanged = delegate { };

        public event Action<TBundleId> Downloaded = delegate { };

        public event Action<TBundleId> DownloadCanceled = delegate { };

        public event Action<TBundleId, RemoteResourceException> DownloadFailed = delegate { };

        public bool IsInQueue(TBundleId bundleId)
        {
            lock (_queue)
            {
                return _queue.Contains(bundleId);
            }
        }

        public bool IsDownloading(TBundleId bundleId)
        {
            lock (_queue)
            {
                return _isDownloading && _comparer.Equals(_current, bundleId);
            }
        }

        /// <summary>
        /// Puts the bundle first, moving it if it is already waiting.
        /// </summary>
        public void EnqueuePriority(TBundleId bundleId)
        {
            lock (_queue)
            {
                if (_isDownloading && _comparer.Equals(_current, bundleId))
                {
                    return;
                }
                _queue.Remove(bundleId);
                _queue.AddFirst(bundleId);
            }
            Start();
        }

        /// <summary>
        /// Puts the bundle last unless it is already waiting or downloading.
        /// </summary>
        public void EnqueueNonPriority(TBundleId bundleId)
        {
            lock (_queue)
            {
                if ((_isDownloading && _comparer.Equals(_current, bundleId)) || _queue.Contains(bundleId))
                {
                    return;
                }
                _queue.AddLast(bundleId);
            }
            Start();
        }

        /// <summary>
        /// Takes a waiting bundle out or cancels its running download; either way DownloadCanceled
        /// follows.
        /// </summary>
        public void Remove(TBundleId bundleId)
        {
            bool removed;
            lock (_queue)
            {
                removed = _queue.Remove(bundleId);
                if (_isDownloading && _comparer.Equals(_current, bundleId))
                {
                    _cancellation.Cancel();
                }
            }

            if (removed)
            {
                _thread.Post(() => DownloadCanceled(bundleId));
            }
        }

        private void Start()
        {
            lock (_queue)
            {
                if (_isRunning)
                {
                    return;
                }
                _isRunning = true;
            }
            _thread.Post(Process);
        }

        private async void Process()
        {
            while (true)
            {
                TBundleId bundleId;
                CancellationTokenSource cancellation;
                lock (_queue)
                {
                    if (_queue.Count == 0)
                    {
                        _isRunning = false;
                        return;
                    }
                    bundleId = _queue.First.Value;
                    _queue.RemoveFirst();
                    _current = bundleId;
                    _isDownloading = true;
                    cancellation = _cancellation = new CancellationTokenSource();
                }

                Action outcome;
                try
                {
                    DownloadStarting(bundleId);
                    var bundle = _repository.Get(bundleId);
                    if (bundle == null)
                    {
                        throw new RemoteResourceException(string.Format("Unknown bundle {0}", bundleId));
                    }
                    await _downloader.Download(bundle, progress => ProgressChanged(bundleId, progress), cancellation.Token);
                    outcome = () => Downloaded(bundleId);
                }
                catch (OperationCanceledException) when (cancellation.IsCancellationRequested)
                {
                    outcome = () => DownloadCanceled(bundleId);
                }
                catch (RemoteResourceException e)
                {
                    outcome = () => DownloadFailed(bundleId, e);
                }
                catch (Exception e)
                {
                    outcome = () => DownloadFailed(bundleId, new RemoteResourceException(e.Message, e));
                }

                lock (_queue)
                {
                    _isDownloading = false;
                    _current = default(TBundleId);
                    _cancellation = null;
                }
                cancellation.Dispose();
                try
                {
                    outcome();
                }
                catch (Exception e)
                {
                    Log.Error(string.Format("Download outcome handler of bundle {0} failed", bundleId), e);
                }
            }
        }
    }
}
