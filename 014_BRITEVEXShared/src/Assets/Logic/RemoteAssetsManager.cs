/*
 * Extends the generic remote resource manager for asset packages. It subscribes to the download
 * queue so each bundle's storage folder exists before a download starts. It keeps a retry counter
 * per bundle and re-enqueues failed downloads as non-priority until MaxAttempts is reached. A
 * completed download goes to RemoteAssetsBundleInitializer together with the package's binary
 * flag. Run resets the counters, so it must come before failure callbacks for a bundle; the stored
 * package may be moved to its newest version before a retry.
 */
namespace BRITEVEX.Shared.Assets.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Core;
    using Core.Network;

    using Evtero;

    using global::RemoteResources;

    using SF.Common.EventStreaming;
    using SF.Common.Network;

    using BRITEVEX.Shared.Assets.Model;

    public class RemoteAssetsManager : RemoteResourceManager<string, RemoteAssetsPackage>
    {
        #region Constants

        /// <summary>
        /// Upper bound on counted retries per bundle: the counter starts at 0, failures seen at
        /// counts 0, 1 and 2 each requeue, and a failure at 3 does not.
        /// </summary>
        private const int MaxAttempts = 3;

        #endregion

        #region Fields

        /// <summary>
        /// Retry counter per bundle id, keyed by the BundleId of the bundle's first resource, which
        /// is the same key the failure handler reads.
        /// </summary>
        private readonly Dictionary<string, uint> _attempts = new Dictionary<string, uint>();

        private readonly RemoteAssetsBundleInitializer _initializer;

        private readonly RemoteResourceDownloadQueue<string, RemoteAssetsPackage> _downloadQueue;

        private readonly RemoteAssetsStorage _storage;

        private readonly IRemoteResourceSettings<string, RemoteAssetsPackage> _settings;

        private readonly RemoteAssetsProvider _provider;

        private readonly INetworkConnectionManager _connectionManager;
        private readonly IEventStreaming _stream;

        #endregion

        #region Constructors

        public RemoteAssetsManager(
            RemoteResourceManagerSettings remoteResourceManagerSettings,
            RemoteAssetsBundleInitializer remoteResourceBundleInitializer,
            IRemoteResourceBundleUpdater<string, RemoteAssetsPackage> remoteResourceBundleUpdater,
            RemoteResourceBundleRepository<string, RemoteAssetsPackage> remoteResourceBundleRepository,
            RemoteResourceDownloadQueue<string, RemoteAssetsPackage> remoteResourceDownloadQueue,
            IRemoteResourceSettings<string, RemoteAssetsPackage> remoteResourceSettings,
            RemoteAssetsStorage remoteResourceStorage,
            ProgressReporter<string> progressReporter,
            INetworkConnectionManager connectionManager,
            RemoteAssetsProvider provider,
            IEventStreaming stream)
            : base(
                remoteResourceManagerSettings,
                remoteResourceBundleInitializer,
                remoteResourceBundleUpdater,
                remoteResourceBundleRepository,
                remoteResourceDownloadQueue,
                remoteResourceSettings,
                remoteResourceStorage,
                progressReporter)
        {
            _initializer = remoteResourceBundleInitializer;
            _downloadQueue = remoteResourceDownloadQueue;
            _settings = remoteResourceSettings;
            _storage = remoteResourceStorage;
            _connectionManager = connectionManager;
            _provider = provider;
            _stream = stream;

            // The handler stays subscribed for the manager's lifetime, and Dispose removes it.
            _downloadQueue.DownloadStarting += this.OnRemoteResourceDownloadStarting;
        }

        #endregion

        #region Methods

        public override void Dispose()
        {
            // The handler is removed before base disposal so the queue no longer calls into this
            // manager once it is torn down.
            _downloadQueue.DownloadStarting -= this.OnRemoteResourceDownloadStarting;

            base.Dispose();
        }

        public override void Run(
            RemoteResourceBundle<string, RemoteAssetsPackage>[] bundles,
            IEnumerable<string> pendingBundleIds,
            IEnumerable<string> lockedBundleIds,
            bool preDownloadNextLocked = false,
            string nextUnlockedBundleId = null)
        {
            base.Run(
                bundles,
                pendingBundleIds,
                lockedBundleIds,
                preDownloadNextLocked,
                nextUnlockedBundleId);

            // Counters go back to zero on every Run, so retries spent in an earlier run do not
            // carry over.
            foreach (var bundleId in bundles.Select(b => b.Resources.First()).Select(r => r.BundleId))
            {
                _attempts[bundleId] = 0;
            }
        }

        protected override void OnRemoteResourceDownloadFailed(string bundleId, RemoteResourceException error)
        {
            // The bundle id used below comes from the first stored resource, not from the
            // parameter.
            var resources = _settings.Get(bundleId);

            var package = resources.First();
            var currentBundleId = package.BundleId;
            var version = package.Version;
            var url = package.Url;

            base.OnRemoteResourceDownloadFailed(currentBundleId, error);

            // No need to retry, resource does not exist anymore...
            if (error is RemoteResourceMissingException)
            {
                return;
            }

            // Set last version and try to download again...
            if (error is RemoteResourceInvalidException)
            {
                // Moves the package to the newest version in the map and rewrites its Url. Saving
                // it through settings makes the retry fetch that version rather than the one that
                // failed.
                _provider.SetLastVersion(package);
                _settings.Set(currentBundleId, resources);
            }

            var message = error.Message;

            // A bundle already waiting in the queue is not added twice. Once the counter reaches
            // MaxAttempts, no further retry is scheduled.
            if (_attempts[currentBundleId] < MaxAttempts && !_downloadQueue.IsInQueue(currentBundleId))
            {
                // With no network connection the retry is still queued but spends no attempt, so
                // offline failures do not use up the limit.
                if (_connectionManager.ConnectionInfo.NetworkConnection != NetworkConnection.None)
                {
                    _attempts[currentBundleId]++;
                }

                _downloadQueue.EnqueueNonPriority(currentBundleId);
            }
        }

        protected override void OnRemoteResourceDownloaded(string bundleId)
        {
            var resources = _settings.Get(bundleId);

            var package = resources.First();
            var currentBundleId = package.BundleId;
            var version = package.Version;
            var url = package.Url;

            base.OnRemoteResourceDownloaded(bundleId);

            // Runs after the base handler. The Binary flag tells the initializer whether the file
            // is the .bip package or the zip.
            _initializer.InitializeRemoteAssetsPackage(
                currentBundleId,
                (package.Flags & PackageFlags.Binary) == PackageFlags.Binary);
        }

        /// <summary>
        /// Creates the bundle's subfolder in storage before its download begins; package FileName
        /// values have the form "&lt;bundleId&gt;/package.*", so the file lands inside it. Any
        /// exception from the creation is ignored and the download proceeds.
        /// </summary>
        private void OnRemoteResourceDownloadStarting(string bundleId)
        {
            try
            {
                _storage.Directory.Subdirectory(bundleId).Create();
            }
            catch (Exception e)
            {
            }
        }

        #endregion
    }
}
