/*
 * Reconciles the packages a bundle should hold with what saved settings and the disk already have,
 * then registers each package that checks out. For each package the provider lists, it picks a
 * version, checks the file size and the verifier, and on success marks the package complete and
 * registers its sub-storage. Every package then gets its URL resolved, the bundle's resource list
 * is replaced, and the result is saved to settings. Registration publishes
 * RemoteAssetsPackageInitialized, which is the event RequestPackageHandler waits on.
 */
using System;
using System.IO;
using System.Linq;
using Evtero.Storage;
using RemoteResources;
using SF.Common.Resources;
using BRITEVEX.Shared.Assets.Model;
using XLog;

namespace BRITEVEX.Shared.Assets.Logic
{
    public class RemoteAssetsBundleInitializer : IRemoteResourceBundleInitializer<string, RemoteAssetsPackage>, IDisposable
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("RemoteAssetsBundleInitializer");

        private readonly RemoteAssetsProvider _provider;
        private readonly ResourceManager _resourceManager;
        private readonly IRemoteResourceSettings<string, RemoteAssetsPackage> _settings;
        private readonly RemoteAssetsStorage _storage;
        private readonly IRemoteResourceVerifier _verifier;
        private readonly RemoteAssetsEventAggregator _eventAggregator;
        /// <summary>
        /// Opened in the constructor and released in Dispose; per-package sub-storages are cut from
        /// it.
        /// </summary>
        private FileStorage _rootStorage; 

        public RemoteAssetsBundleInitializer(RemoteAssetsProvider provider,
                                             IResourceManager resourceManager,
                                             IRemoteResourceSettings<string, RemoteAssetsPackage> settings,
                                             RemoteAssetsStorage storage,
                                             IRemoteResourceVerifier verifier,
                                             RemoteAssetsEventAggregator eventAggregator)
        {
            _provider = provider;
            _resourceManager = resourceManager as ResourceManager;
            _settings = settings;
            _storage = storage;
            _verifier = verifier;
            _eventAggregator = eventAggregator;

            // Points at the same directory as the remote asset storage, so each package's files
            // are reached through a sub-storage named by its id.
            _rootStorage = new FileStorage(_storage.Directory.Path);
        }

        public void InitializeBundle(RemoteResourceBundle<string, RemoteAssetsPackage> bundle)
        {
            var packageId = bundle.Id;

            Log.Info(string.Format("Initializing package [{0}]", packageId));

            // packages is the provider's current list for this bundle; stored is what the last run
            // saved for it.
            var packages = _provider.GetRemoteResources(packageId);
            var stored = _settings.Get(packageId);

            foreach(var package in packages)
            {
                var expectedId = package.BundleId;
                var expectedFileName = package.FileName;

                var packageVersions = _provider.GetVersions(expectedId);

                // A saved record matches only when both BundleId and FileName agree.
                var storedPackage = stored.Find(s => s.BundleId == expectedId && s.FileName == expectedFileName);
                
                if(storedPackage != null)
                {
                    // The saved version is kept if the provider still lists it; otherwise the last
                    // listed entry is used. For example, saved "3" with listed ["4","5"] gives
                    // "5". Last throws on an empty sequence, so the provider must list at least
                    // one version.
                    var version = packageVersions.FirstOrDefault(v => v.Version == storedPackage.Version);

                    version = version ?? packageVersions.Last();

                    package.Version = version.Version;

                    Log.Info(string.Format("Found stored package [{0}], version [{1}], expected version [{2}]", packageId, storedPackage.Version, package.Version));

                    // A saved record not marked downloaded keeps the chosen version and is not
                    // checked on disk.
                    if(storedPackage.IsDownloaded)
                    {
                        // The file length must equal the chosen version's size exactly before the
                        // verifier runs. On failure the package is moved to the last listed
                        // version.
                        if(VerifySize(storedPackage.FileName, version.Size) && _verifier.Verify(storedPackage, false))
                        {
                            // Setting Offset equal to Size records the file as complete.
                            Log.Info(string.Format("Package [{0}] exists in storage and seems to be valid", packageId));

                            package.Offset = version.Size;
                            package.Size = version.Size;

                            InitializeRemoteAssetsPackage(expectedId, (package.Flags & PackageFlags.Binary) == PackageFlags.Binary);
                        }
                        else
                        {
                            package.Version = packageVersions.Last().Version;
                        }
                    } 
                }
                else
                {
                    // Without a saved record, a file may still be on disk; it is checked against
                    // the last listed version.
                    Log.Info(string.Format("No info about existing package [{0}], try to find package file in storage.", packageId));

                    var version = packageVersions.Last();
                    package.Version = version.Version;

                    if(VerifySize(package.FileName, version.Size) && _verifier.Verify(package, true))
                    {
                        Log.Info(string.Format("Package [{0}] exists in storage and valid", packageId));

                        package.Offset = version.Size;
                        package.Size = version.Size;

                        InitializeRemoteAssetsPackage(expectedId, (package.Flags & PackageFlags.Binary) == PackageFlags.Binary);
                    }
                }

                package.Url = _provider.ResolveUri(package);
            }

            // The bundle's list is replaced, not merged, so stale entries from an older list are
            // dropped.
            bundle.Resources.Clear();
            bundle.Resources.AddRange(packages);

            // Saving here lets the next run find these records as stored entries.
            _settings.Set(bundle.Id, packages);
        }

        /// <summary>
        /// Creates a sub-storage for the package id, registers it with the resource manager, and
        /// then publishes the id. Because the event comes after AddExternalResourcesAs returns,
        /// subscribers hear of the package only once registration is done. The sub-storage handle
        /// is disposed afterwards.
        /// </summary>
        public void InitializeRemoteAssetsPackage(string packageId,
                                                  bool isBinary)
        {
            Log.Info(string.Format("Registering remote assets package[{0}]...", packageId));

            var packageStorage = _rootStorage.CreateSubStorage(packageId);

            _resourceManager.AddExternalResourcesAs(packageStorage, packageId, isBinary);
            _eventAggregator.RemoteAssetsPackageInitialized.OnNext(packageId);

            packageStorage.Dispose();
        }

        /// <summary>
        /// Passes only when the file size is positive and equals expected; for example, expected
        /// 1024 with actual 1024 passes, and actual 0 fails even if expected is 0. A failure to
        /// read the size is logged, not thrown.
        /// </summary>
        private bool VerifySize(string fileName, int expected)
        {
            var valid = true;

            try
            {
                var actual = _storage.GetFileSize(fileName);
                valid = actual > 0 && actual == expected;
            }
            catch(Exception ex)
            {
                Log.Error(string.Format("Failed to calculate size of remote resource [{0}]", fileName), ex);
            }

            if(!valid)
            {
                Log.Warn(string.Format("Size validation failed for remote resource [{0}]", fileName));
            }

            return valid;
        }

        /// <summary>
        /// Releases the root storage, so InitializeRemoteAssetsPackage must not run after this.
        /// </summary>
        public void Dispose()
        {
            _rootStorage.Dispose();
        }
    }
}
