using System;
using System.Threading;
using System.Threading.Tasks;
using XLog;

namespace RemoteResources
{
    /// <summary>
    /// Downloads the resources of a bundle that are not complete yet into the storage, saving each
    /// one's offset so a later download resumes, and verifies every finished file.
    /// </summary>
    public class RemoteResourceDownloader<TBundleId, TResource>
        where TResource : RemoteResource<TBundleId>
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("RemoteResourceDownloader");

        private readonly IRemoteResourceStorage _storage;

        private readonly IRemoteResourceVerifier _verifier;

        private readonly IRemoteResourceSettings<TBundleId, TResource> _resourceSettings;

        private readonly RemoteResourceDownloaderSettings _settings;

        private readonly DownloadWorker _worker;

        public RemoteResourceDownloader(
            IRemoteResourceStorage storage,
            IRemoteResourceVerifier verifier,
            IRemoteResourceSettings<TBundleId, TResource> resourceSettings,
            RemoteResourceDownloaderSettings settings,
            DownloadWorker worker)
        {
            _storage = storage;
            _verifier = verifier;
            _resourceSettings = resourceSettings;
            _settings = settings;
            _worker = worker;
        }

        /// <summary>
        /// progress gets the bundle's share done, each resource counting equally.
        /// </summary>
        public async Task Download(RemoteResourceBundle<TBundleId, TResource> bundle, Action<float> progress, CancellationToken token)
        {
            var resources = bundle.Resources;
            if (resources.Count == 0)
            {
                throw new RemoteResourceMissingException(string.Format("Bundle {0} has no remote resources", bundle.Id));
            }

            for (var i = 0; i < resources.Count; i++)
            {
                if (resources[i].IsDownloaded)
                {
                    continue;
                }

                var done = i;
                await DownloadResource(resources[i], share => progress((done + share) / resources.Count), token);
            }
            progress(1f);
        }

        private async Task DownloadResource(TResource resource, Action<float> progress, CancellationToken token)
        {
            // Without a known size the stored bytes can't be trusted, so the file starts over.
            var offset = resource.Size > 0 ? Math.Min(resource.Offset, _storage.GetFileSize(resource.FileName)) : 0;
            var spaceChecked = false;
            try
            {
                using (var stream = _storage.OpenReadWrite(resource.FileName))
                {
                    var length = await _worker.Download(resource.Url, stream, offset, (position, total) =>
                    {
                        if (total > 0)
                        {
                            if (!spaceChecked && _storage.GetAvailableSpace() < total - position)
                            {
                                throw new RemoteResourceLowDiskSpaceException(string.Format("Not enough space for {0}: {1} bytes needed", resource.FileName, total - position));
                            }
                            spaceChecked = true;
                            resource.Size = (int)total;
                            progress((float)position / total);
                        }
                        resource.Offset = (int)position;
                    }, token);
                    resource.Size = (int)length;
                    resource.Offset = (int)length;
                }
            }
            finally
            {
                _resourceSettings.Update(resource);
            }

            if (_verifier.Verify<TBundleId>(resource, true))
            {
                return;
            }

            if (!_settings.ThrowOnResourceVerifyError)
            {
                Log.Warn(string.Format("Remote resource {0} failed verification and is kept", resource.FileName));
                return;
            }

            _storage.DeleteFile(resource.FileName);
            resource.Offset = 0;
            _resourceSettings.Update(resource);
            throw new RemoteResourceInvalidException(string.Format("Remote resource {0} failed verification", resource.FileName));
        }
    }
}
