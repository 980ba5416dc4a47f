/*
 * Asks for a remote asset package to be downloaded, either waiting for it with a timeout or only
 * queueing it. Both paths first skip work when server download is off or a content manager for the
 * id already exists. They then take the first saved record for the id. Execute asks the remote
 * manager to download or prioritize, then waits on a RequestPackageHandler until the package is
 * initialized, fails, is cancelled or times out; Post only queues. Builder fixes a package id and
 * can show an overlay while waiting, and LastError keeps the last call's failure.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SF.Common;
using SF.Common.EventStreaming;
using SF.Common.Logging;
using SF.Common.Resources;
using SF.Common.UI;
using Core.Utils;
using RemoteResources;
using BRITEVEX.Shared.Assets.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using XLog;

namespace BRITEVEX.Shared.Assets
{
    public class RequestPackageCommand : CommandBase
    {
        /// <summary>
        /// Binds a package id, either resolved from a resource type or given directly, to the
        /// command.
        /// </summary>
        public class Builder<TResource>
        {
            private readonly RequestPackageCommand _command;
            private readonly string _packageId;

            /// <summary>
            /// The id comes from SceneFactory.ResolveContentManager for the resource type.
            /// </summary>
            public Builder(RequestPackageCommand command)
                : this(command, SceneFactory.ResolveContentManager(typeof (TResource)))
            {
            }

            public Builder(RequestPackageCommand command, string packageId)
            {
                _command = command;
                _packageId = packageId;
            }

            public async Task<bool> Execute(CancellationToken stopToken, IViewContext viewContext = null)
            {
                // Using.Conditional calls the overlay factory only when a view context is passed,
                // and the using block scopes what it returns to the wait.
                using (Using.Conditional(viewContext != null, () => _command._overlayFactory.Show(viewContext)))
                {
                    // Uses the default timeout of five seconds.
                    return await _command.Execute(stopToken, _packageId, TimeSpan.FromSeconds(DefaultTimeout));
                }
            }

            public async Task<bool> Execute(CancellationToken stopToken, TimeSpan timeout, IViewContext viewContext = null)
            {
                using (Using.Conditional(viewContext != null, () => _command._overlayFactory.Show(viewContext)))
                {
                    return await _command.Execute(stopToken, _packageId, timeout);
                }
            }

            public void Post()
            {
                _command.Post(_packageId);
            }
        }

        /// <summary>
        /// Measured in seconds.
        /// </summary>
        private const int DefaultTimeout = 5;
        private static readonly Logger Log = LogManager.Default.GetLogger("RequestPackageCommand");

        private readonly ResourceManager _resourceManager;
        private readonly RemoteAssetsEventAggregator _eventAggregator;
        private readonly IRemoteResourceSettings<string, RemoteAssetsPackage> _remoteAssetSettings;
        private readonly IRemoteResourceManager<string, RemoteAssetsPackage> _remoteAssetsManager;
        private readonly RemoteResourceDownloadQueue<string, RemoteAssetsPackage> _downloadQueue;
        private readonly IOverlayFactory _overlayFactory;
        private readonly IEventStreaming _stream;

        /// <summary>
        /// Cleared at the start of every Execute and Post; it is set only when a waited request
        /// fails.
        /// </summary>
        private Exception _lastError;

        public RequestPackageCommand(IResourceManager resourceManager,
                                     IRemoteResourceManager<string, RemoteAssetsPackage> remoteAssetsManager,
                                     IRemoteResourceSettings<string, RemoteAssetsPackage> remoteAssetSettings,
                                     RemoteResourceDownloadQueue<string, RemoteAssetsPackage> downloadQueue,
                                     IEventStreaming stream,
                                     IOverlayFactory overlayFactory,
                                     RemoteAssetsEventAggregator eventAggregator)
        {
            _resourceManager = resourceManager as ResourceManager;
            _remoteAssetsManager = remoteAssetsManager;
            _remoteAssetSettings = remoteAssetSettings;
            _downloadQueue = downloadQueue;
            _stream = stream;
            _overlayFactory = overlayFactory;
            _eventAggregator = eventAggregator;
        }

        public Exception LastError
        {
            get { return _lastError; }
        }

        public Builder<TResource> For<TResource>()
        {
            return new Builder<TResource>(this);
        }

        public Builder<string> For(string packageId)
        {
            return new Builder<string>(this, packageId);
        }

        /// <summary>
        /// Waits up to the five-second default.
        /// </summary>
        public Task<bool> Execute(CancellationToken stopToken,
                                  string packageId)
        {
            return Execute(stopToken, packageId, TimeSpan.FromSeconds(DefaultTimeout));
        }

        public async Task<bool> Execute(CancellationToken stopToken,
                                        string packageId,
                                        TimeSpan timeout)
        {
            _lastError = null;

            // Nothing to do counts as success, so callers proceed.
            if (!Applicable(packageId))
            {
                return true;
            }

            var package = ResolvePackage(packageId);

            return await TryDownload(stopToken, package, timeout);
        }

        /// <summary>
        /// gentle leaves a package that is already queued or downloading alone instead of
        /// prioritizing it again.
        /// </summary>
        public void Post(string packageId, bool gentle = false)
        {
            _lastError = null;

            if (!Applicable(packageId))
            {
                return;
            }

            var package = ResolvePackage(packageId);

            BeginDownload(package, gentle);
        }

        /// <summary>
        /// False when server download is off or a content manager for the id already exists. In
        /// both cases no request is made.
        /// </summary>
        private bool Applicable(string packageId)
        {
            if(!_resourceManager.DownloadFromServer)
            {
                return false;
            }

            if(_resourceManager.ContentManagerExists(packageId))
            {
                Log.Info(LogCategory.Asset, string.Format("Content manager for package [{0}] exists, no actions needed", packageId));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the first saved record for the id and throws ResourceException when settings hold
        /// none.
        /// </summary>
        private RemoteAssetsPackage ResolvePackage(string packageId)
        {
            var package = _remoteAssetSettings.Get(packageId).FirstOrDefault();

            if(package == null)
            {
                var msg = string.Format("Requested package [{0}] does not exists!", packageId);
                Log.Error(msg, null);
                throw new ResourceException(msg);
            }

            return package;
        }

        private void BeginDownload(RemoteAssetsPackage package, bool gentle)
        {
            var packageId = package.BundleId;
            var version = package.Version;
            var url = package.Url;

            Log.Info(string.Format("Posting package request [{0}] {1}", packageId, gentle ? "in gentle way" : "..."), null);

            var packageStatus = _remoteAssetsManager.GetStatus(packageId, false);

            // A finished package needs no queueing in either mode.
            if(packageStatus.IsDownloaded)
            {
                Log.Info(string.Format("Requested package [{0}] is already downloaded", packageId), null);
                return;
            }

            if(gentle)
            {
                if(packageStatus.IsInQueue || packageStatus.IsDownloading)
                {
                    Log.Info(string.Format("Requested package [{0}] is in queue or downloading right now...", packageId), null);
                    return;
                }
            }

            // Reached by every non-gentle call that is not yet downloaded, and by gentle calls for
            // packages that are neither queued nor downloading.
            _remoteAssetsManager.DownloadOrPrioritize(packageId, true);
        }

        private async Task<bool> TryDownload(CancellationToken stopToken,
                                             RemoteAssetsPackage package,
                                             TimeSpan timeout)
        {
            var packageId = package.BundleId;
            var version = package.Version;
            var url = package.Url;

            Log.Info(string.Format("Requesting package [{0}]...", packageId), null);

            var result = await RequestRemoteAssets(stopToken, timeout, packageId, version, url);

            // Cancellation returns false without setting LastError, even if the result carries an
            // error.
            if(stopToken.IsCancellationRequested)
            {
                return false;
            }

            if(result.IsSuccess)
            {
                Log.Info(string.Format("Package [{0}] request complete", packageId), null);
            }
            else
            {
                _lastError = result.Error;
                Log.Warn(string.Format("Package [{0}] request failed", packageId), result.Error);
            }

            // A timeout or a download failure returns false, and LastError holds its exception.
            return result.IsSuccess;
        }

        private async Task<DownloadResult> RequestRemoteAssets(CancellationToken stopToken,
                                                               TimeSpan timeout,
                                                               string packageId,
                                                               string version,
                                                               string url)
        {
            var result = new DownloadResult();

            // The handler subscribes before DownloadOrPrioritize, so a completion event raised
            // during that call is not missed. Disposing it detaches the handler on every exit
            // path.
            using (var handler = new RequestPackageHandler(packageId, _downloadQueue, _eventAggregator))
            {
                _remoteAssetsManager.DownloadOrPrioritize(packageId, false);

                try
                {
                    // Three outcomes are kept in the result instead of thrown. A timeout gives
                    // TimeoutException, cancellation gives OperationCanceledException, and a
                    // reported failure gives RemoteResourceException. Any other exception
                    // propagates.
                    result.IsSuccess = await handler.Result.WithTimeout(timeout, stopToken);
                }
                catch (TimeoutException ex)
                {
                    result.Error = ex;
                }
                catch(OperationCanceledException ex)
                {
                    result.IsCanceled = true;
                    result.Error = ex;
                }
                catch (RemoteResourceException ex)
                {
                    result.Error = ex;
                }
            }

            return result;
        }
    }
}
