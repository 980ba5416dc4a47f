/*
 * Checks for and prepares updates of a bundle, looking only at its first resource. HasUpdate
 * compares that package's version with the provider's last version. Update unregisters the
 * package, deletes its file, resets Offset to zero, has the provider set the version, and saves
 * the bundle's resources to settings. Forced updates are never reported.
 */
using System.Linq;
using RemoteResources;
using BRITEVEX.Shared.Assets.Model;
using SF.Common.Resources;
using XLog;

namespace BRITEVEX.Shared.Assets.Logic
{
    using System;

    public class RemoteAssetsBundleUpdater : IRemoteResourceBundleUpdater<string, RemoteAssetsPackage>
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("RemoteAssetsBundleUpdater");

        private readonly ResourceManager _resourceManager;
        private readonly RemoteAssetsProvider _provider;
        private readonly IRemoteResourceSettings<string, RemoteAssetsPackage> _settings;
        private readonly IRemoteResourceStorage _storage;

        public RemoteAssetsBundleUpdater(RemoteAssetsProvider provider,
                                         IRemoteResourceSettings<string, RemoteAssetsPackage> settings,
                                         IRemoteResourceStorage storage,
                                         IResourceManager resourceManager)
        {
            _provider = provider;
            _settings = settings;
            _storage = storage;
            _resourceManager = resourceManager as ResourceManager;
        }

        public bool HasForceUpdate(RemoteResourceBundle<string, RemoteAssetsPackage> bundle)
        {
            return false;
        }

        public bool HasUpdate(RemoteResourceBundle<string, RemoteAssetsPackage> bundle)
        {
            // An empty bundle is logged and reported as having no update.
            var stored = bundle.Resources.FirstOrDefault();

            if(stored == null)
            {
                Log.Error(string.Format("Can't check for update, unknown package[{0}]!", bundle.Id));
                return false;
            }

            var last = _provider.GetLastVersion(stored.BundleId);

            // A plain string comparison, so any difference counts, older or newer. For example,
            // stored "1.2" against last "1.3" gives true.
            return last.Version != stored.Version;
        }

        public void Update(RemoteResourceBundle<string, RemoteAssetsPackage> bundle)
        {
            var stored = bundle.Resources.FirstOrDefault();

            // Unlike HasUpdate, an empty bundle here is an error and throws.
            if(stored == null)
            {
                var msg = string.Format("Can't update, unknown package[{0}]!", bundle.Id);
                Log.Fatal(msg);
                throw new RemoteResourceException(msg);
            }

            Log.Info(string.Format("Preparing for update package[{0}]", stored.BundleId));

            // The registration is removed before the file is deleted, so the resource manager does
            // not keep pointing at a file that is gone.
            _resourceManager.RemoveExternalResource(stored.BundleId);
            _storage.DeleteFile(stored.FileName);
            // Offset 0 marks nothing downloaded, the opposite of the Offset equal to Size state
            // set by the initializer.
            stored.Offset = 0;

            _provider.SetLastVersion(stored);
            // Saving persists the reset offset and new version for the next initialization.
            _settings.Set(bundle.Id, bundle.Resources);
        }
    }
}
