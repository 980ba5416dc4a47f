/*
 * Turns download-queue and initialization events for one package id into a Task<bool>. The
 * constructor subscribes to all three events, and the first matching event decides the result.
 * Initialization completes the task with true, a queue cancellation faults it with
 * OperationCanceledException, and a failure faults it with the reported exception. Each handler
 * cancels the internal token source when it fires, so later events are ignored. Dispose cancels
 * that token and detaches the queue handlers, and the task stays pending if nothing matched first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using RemoteResources;
using BRITEVEX.Shared.Assets.Model;

namespace BRITEVEX.Shared.Assets
{
    internal class RequestPackageHandler : IDisposable
    {
        private readonly TaskCompletionSource<bool> _completionSource;
        /// <summary>
        /// Its cancellation doubles as a done flag checked by every handler. It is also the token
        /// given to the initialization subscription.
        /// </summary>
        private readonly CancellationTokenSource _cancellationSource;
        private readonly string _expectedPackageId;
        private readonly RemoteResourceDownloadQueue<string, RemoteAssetsPackage> _downloadQueue;

        public RequestPackageHandler(string packageId, RemoteResourceDownloadQueue<string, RemoteAssetsPackage> downloadQueue, RemoteAssetsEventAggregator eventAggregator)
        {
            _expectedPackageId = packageId;
            _downloadQueue = downloadQueue;
            _completionSource = new TaskCompletionSource<bool>();
            _cancellationSource = new CancellationTokenSource();

            eventAggregator.RemoteAssetsPackageInitialized.Subscribe(OnRemoteAssetsInitialized, _cancellationSource.Token);
            _downloadQueue.DownloadCanceled += OnCancelled;
            _downloadQueue.DownloadFailed += OnFailed;
        }

        public Task<bool> Result
        {
            get { return _completionSource.Task; }
        }

        public void Dispose()
        {
            _cancellationSource.Cancel();

            _downloadQueue.DownloadCanceled -= OnCancelled;
            _downloadQueue.DownloadFailed -= OnFailed;
        }

        private void OnRemoteAssetsInitialized(string packageId)
        {
            if (_cancellationSource.IsCancellationRequested)
            {
                return;
            }

            if (_expectedPackageId == packageId)
            {
                _cancellationSource.Cancel();
                // TrySetResult and TrySetException do not throw if the task is already complete.
                _completionSource.TrySetResult(true);
            }
        }

        private void OnCancelled(string packageId)
        {
            if (_cancellationSource.IsCancellationRequested)
            {
                return;
            }

            if(_expectedPackageId == packageId)
            {
                _cancellationSource.Cancel();
                // The cancellation surfaces to the caller as OperationCanceledException and is
                // recorded as a cancelled result.
                _completionSource.TrySetException(new OperationCanceledException());
            }
        }

        private void OnFailed(string packageId, RemoteResourceException ex)
        {
            if (_cancellationSource.IsCancellationRequested)
            {
                return;
            }

            if(_expectedPackageId == packageId)
            {
                _cancellationSource.Cancel();
                _completionSource.TrySetException(ex);
            }
        }
    }
}
