/*
 * Builds and holds the index of downloadable asset packages from a JSON assets map, either
 * restored from key-value storage or fetched over HTTP. Initialize tries the cached map first, and
 * reuses it only while its stored cache id equals the dynamic config value. Otherwise the map is
 * downloaded, validated and indexed, then cached. Indexing fills four dictionaries: packages,
 * their versions sorted ascending, the newest version of each, and groups. Any package already
 * present locally is left out. Query methods read these dictionaries, so they are meaningful only
 * after Initialize completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Core;
using Core.Http;
using Core.Settings;

using DynamicConfig;

using Newtonsoft.Json;

using RemoteResources;

using SF.Common.Resources;

using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Assets.Model;

using XLog;
using ResourceManager = SF.Common.Resources.ResourceManager;

namespace BRITEVEX.Shared.Assets.Logic
{
    using Assets = Model.Assets;

    public class RemoteAssetsProvider : IRemoteResourceProvider<string, RemoteAssetsPackage>
    {
        #region Constants

        /// <summary>
        /// Storage key for the cache id saved alongside the map, which is compared with the dynamic
        /// config at start-up.
        /// </summary>
        private const string CacheIdSetting = "cache_id";

        /// <summary>
        /// File name of the map under the versioned remote path, and also the storage key of the
        /// cached map.
        /// </summary>
        private const string AssetsFileName = "assets.json";

        private static readonly Logger Log = LogManager.Default.GetLogger("RemoteAssetsProvider");

        private readonly UriResolver _uriResolver;

        #endregion

        #region Fields

        /// <summary>
        /// Maps a group id to its member packages. Members are the same instances held in
        /// _packages.
        /// </summary>
        private readonly Dictionary<string, List<RemoteAssetsPackage>> _groups;

        private readonly Dictionary<string, RemoteAssetsPackage> _packages;

        /// <summary>
        /// Maps a package id to all its validated versions, sorted from oldest to newest.
        /// </summary>
        private readonly Dictionary<string, PackageVersion[]> _versions;

        /// <summary>
        /// Maps a package id to its highest version, which is the last element of the sorted array.
        /// </summary>
        private readonly Dictionary<string, PackageVersion> _lastVersions;

        private readonly HttpService _httpService;

        private readonly ResourceManager _resourceManager;

        private readonly IDynamicConfig _dynamicConfig;

        private readonly IKeyValueStorage _settingsStorage;

        private readonly RenvatraAnalytics _analytics;

        /// <summary>
        /// Map URL built from the resource manager's remote assets version as
        /// "&lt;version&gt;/assets.json" and resolved by UriResolver.
        /// </summary>
        public readonly string AssetsMapUrl;

        #endregion

        #region Constructors

        public RemoteAssetsProvider(
            UriResolver uriResolver,
            HttpService httpService,
            IResourceManager resourceManager,
            IDynamicConfig dynamicConfig,
            IKeyValueStorage settingsStorage,
            RenvatraAnalytics analytics)
        {
            _uriResolver = uriResolver;
            _httpService = httpService;
            // The constructor needs the concrete ResourceManager for RemoteAssetsVersion and
            // ContentManagerExists. Any other implementation makes this cast yield null and the
            // next line throw.
            _resourceManager = resourceManager as ResourceManager;
            _dynamicConfig = dynamicConfig;
            _settingsStorage = settingsStorage;
            _analytics = analytics;

            AssetsMapUrl = _uriResolver.ResolveAssets(_resourceManager.RemoteAssetsVersion + "/" + AssetsFileName);

            _groups = new Dictionary<string, List<RemoteAssetsPackage>>();
            _packages = new Dictionary<string, RemoteAssetsPackage>();
            _versions = new Dictionary<string, PackageVersion[]>();
            _lastVersions = new Dictionary<string, PackageVersion>();
        }

        #endregion

        /// <summary>
        /// Orders versions numerically through System.Version, so "1.10" sorts after "1.2", unlike
        /// string order. The TryParse results are ignored, but ValidateVersions rejects unparsable
        /// strings before any sort.
        /// </summary>
        class VersionComparer : IComparer<PackageVersion>
        {
            public int Compare(PackageVersion x, PackageVersion y)
            {
                Version versionX;
                var _ = Version.TryParse(x.Version, out versionX);

                Version versionY;
                _ = Version.TryParse(y.Version, out versionY);

                return versionX.CompareTo(versionY);
            }
        }

        /// <summary>
        /// Group ids take precedence over package ids. Results are clones, so callers cannot change
        /// the index. An unknown id returns null, because TryGetValue leaves the list null.
        /// </summary>
        public List<RemoteAssetsPackage> GetRemoteResources(string bundleId)
        {
            List<RemoteAssetsPackage> packages;
            if (_groups.TryGetValue(bundleId, out packages))
            {
                packages = packages.Select(r => r.Clone()).ToList();
            }
            else if (_packages.ContainsKey(bundleId))
            {
                packages = new List<RemoteAssetsPackage> { _packages[bundleId].Clone() };
            }

            return packages;
        }

        public bool IsPackage(string id)
        {
            return _packages.ContainsKey(id);
        }

        /// <summary>
        /// Copies the sorted array into a new list. An unknown id throws KeyNotFoundException, and
        /// so does GetLastVersion.
        /// </summary>
        public List<PackageVersion> GetVersions(string id)
        {
            return _versions[id].ToList();
        }

        public PackageVersion GetLastVersion(string id)
        {
            return _lastVersions[id];
        }

        /// <summary>
        /// Searches linearly by exact version string and returns null when the version is not
        /// listed, which the verifier treats as incompatible.
        /// </summary>
        public PackageVersion GetVersion(string id, string version)
        {
            foreach (var packageVersion in _versions[id])
            {
                if (packageVersion.Version == version)
                {
                    return packageVersion;
                }
            }

            return null;
        }

        public void SetLastVersion(RemoteAssetsPackage package)
        {
            var id = package.BundleId;
            var version = _lastVersions[id].Version;

            package.Version = version;
            package.Url = _uriResolver.ResolveAssets($"{id}/{version}/{GetPackageFileName(package.Flags)}");
        }

        public string ResolveUri(RemoteAssetsPackage package)
        {
            return _uriResolver.ResolveAssets($"{package.BundleId}/{package.Version}/{GetPackageFileName(package.Flags)}");
        }

        public bool IsGroup(string id)
        {
            return _groups.ContainsKey(id);
        }

        public List<RemoteAssetsPackage> GetRemotePackages()
        {
            return _packages.Values.Select(p => p.Clone()).ToList();
        }

        /// <summary>
        /// Returns the dictionary's live key collection rather than a copy.
        /// </summary>
        public ICollection<string> GetPackagesId()
        {
            return _packages.Keys;
        }

        public async Task Initialize()
        {
            // A valid cache skips the network entirely.
            if (InitializeCachedAssetsMap())
            {
                return;
            }

            var assetsMap = await DownloadAssetsMap().ConfigureAwait(false);
            ProcessAssetsMap(assetsMap);
            // Caching happens only after ProcessAssetsMap has accepted the map, so a rejected
            // download is never stored.
            CacheAssetsMap(assetsMap);
        }

        private async Task<Assets> DownloadAssetsMap()
        {
            Log.Info("Downloading asstes map...");
            // The random parameter gives each request a distinct URL. Joining it with '&' requires
            // AssetsMapUrl to already carry a query string.
            var uri = $"{AssetsMapUrl}&rnd={new Random().Next(int.MaxValue)}";
            var response = await _httpService.GetStringResponse(HttpMethod.Get, uri).ConfigureAwait(false);
            string json;
            try
            {
                // Any failure from GetResult is rethrown as NetworkException carrying the URI and
                // status code.
                json = response.GetResult();
            }
            catch (Exception e)
            {
                Log.Error("Failed to retrieve assets map", e);
                throw new NetworkException("Failed to retrieve assets map", e, uri, response.StatusCode);
            }

            Log.Info("Downloaded assets map: " + json);

            try
            {
                // Malformed JSON becomes RemoteResourceInvalidException.
                return JsonConvert.DeserializeObject<Assets>(json);
            }
            catch (Exception e)
            {
                Log.Error("Failed to parse assets map", e);
                throw new RemoteResourceInvalidException("Failed to parse assets map", e);
            }
        }

        private void ProcessAssetsMap(Assets assets)
        {
            // Indexes are cleared before validation, so a rejected map leaves the provider empty
            // or partly filled instead of keeping the previous map.
            _packages.Clear();
            _versions.Clear();
            _lastVersions.Clear();
            _groups.Clear();

            if (assets == null)
            {
                throw new RemoteResourceException("Assets map is empty!");
            }

            Version version;
            if (!Version.TryParse(assets.Version, out version))
            {
                throw new RemoteResourceException("Assets version is invalid!");
            }

            // The map's own version must exactly equal RemoteAssetsVersion, the same version used
            // to build AssetsMapUrl.
            if (version.CompareTo(_resourceManager.RemoteAssetsVersion) != 0)
            {
                throw new RemoteResourceException(
                    $"Version mistmach, expectd[{_resourceManager.RemoteAssetsVersion}], but found[{version}]");
            }

            try
            {
                if (assets.Packages != null)
                {
                    var comparer = new VersionComparer();
                    foreach (var package in assets.Packages)
                    {
                        if (string.IsNullOrWhiteSpace(package.Id))
                        {
                            throw new RemoteResourceException("Package Id is null!");
                        }

                        // Packages already available locally are left out of every index, and
                        // groups below leave them out as well.
                        if (_resourceManager.ContentManagerExists(package.Id))
                        {
                            Log.Info($"Package[{package.Id}] exists locally, skipping");
                            continue;
                        }

                        // Throws on bad data and returns the versions sorted ascending, so Last()
                        // below is the newest.
                        var versions = ValidateVersions(package.Versions, comparer);

                        // FileName is relative to storage: "<id>/package.bip" or
                        // "<id>/package.zip", depending on the Binary flag.
                        var remoteAssetsPackage = new RemoteAssetsPackage
                                                      {
                                                          Flags = package.Flags,
                                                          BundleId = package.Id,
                                                          FileName = package.Id + "/" + GetPackageFileName(package.Flags)
                                                      };

                        _packages[package.Id] = remoteAssetsPackage;
                        _versions[package.Id] = versions;
                        _lastVersions[package.Id] = versions.Last();
                    }
                }

                // Groups are built only when packages were listed, because members are looked up
                // in _packages.
                if (assets.Packages != null && assets.Groups != null)
                {
                    foreach (var group in assets.Groups)
                    {
                        // Members present locally are filtered out to match the skip above. A
                        // reference absent from _packages throws KeyNotFoundException, which the
                        // catch below does not log.
                        var remoteAssetsPackages =
                            group.Packages.Where(packageReference => !_resourceManager.ContentManagerExists(packageReference.Ref))
                                 .Select(packageReference => _packages[packageReference.Ref]).ToList();

                        _groups[group.Id] = remoteAssetsPackages;
                    }
                }
            }
            catch (RemoteResourceException e)
            {
                // Only RemoteResourceException is logged here, and it is rethrown to the caller.
                Log.Error("Failed to process assets map", e);
                throw;
            }
        }

        private bool InitializeCachedAssetsMap()
        {
            // The cache is considered only when both the map and its cache id are stored.
            if (!_settingsStorage.IsSet<Assets>(AssetsFileName) || !_settingsStorage.IsSet<string>(CacheIdSetting))
            {
                Log.Trace("Assets map cache not found");
                return false;
            }

            try
            {
                // The dynamic config value is the invalidation key: changing it makes the stored
                // map unusable and forces a fresh download.
                var currentCachedId = _dynamicConfig.Get<string>("other:assets_cache_id");
                var localCachedId = _settingsStorage.Get<string>(CacheIdSetting, null);

                if (currentCachedId != localCachedId)
                {
                    throw new AppException("Cached assets map is not valid due to cache id mismatch");
                }

                var assets = _settingsStorage.Get<Assets>(AssetsFileName, null);
                if (assets == null)
                {
                    throw new AppException("Can't retrieve assets map from storage");
                }

                ProcessAssetsMap(assets);
                Log.Trace("Cached assets map is valid and ready to use");
                return true;
            }
            catch (AppException e)
            {
                Log.Warn(e.Message);
            }
            catch (Exception e)
            {
                Log.Error("Invalid cached assets map, removing...", e);
            }

            // Any failure, including a map that ProcessAssetsMap rejects, discards both entries so
            // the next start does not retry the same cache.
            _settingsStorage.Remove(CacheIdSetting);
            _settingsStorage.Remove(AssetsFileName);
            return false;
        }

        private void CacheAssetsMap(Assets assets)
        {
            try
            {
                // Stores the current cache id with the map so InitializeCachedAssetsMap can
                // compare it later.
                var cachedId = _dynamicConfig.Get<int>("other:assets_cache_id");
                _settingsStorage.Put(CacheIdSetting, cachedId);
                _settingsStorage.Put(AssetsFileName, assets);
                Log.Info($"Cached assets map, cache id[{cachedId}]");
            }
            catch (Exception e)
            {
                // Caching failures are only logged, and the map already indexed in memory stays
                // usable.
                Log.Error("Failed to cache assets map", e);
            }
        }

        private PackageVersion[] ValidateVersions(PackageVersion[] versions, IComparer<PackageVersion> comparer)
        {
            // Every version needs a parsable version string, a positive size and a non-empty CRC.
            // One bad entry rejects the whole map.
            if (versions == null || versions.Length == 0)
            {
                throw new RemoteResourceException("No versions provided for package");
            }

            foreach (var version in versions)
            {
                Version remoteVersion;
                if (!Version.TryParse(version.Version, out remoteVersion))
                {
                    throw new RemoteResourceException("Invalid version format");
                }

                if (version.Size <= 0)
                {
                    throw new RemoteResourceException("Invalid size");
                }

                if (string.IsNullOrWhiteSpace(version.Crc32))
                {
                    throw new RemoteResourceException("Missing crc32");
                }
            }

            // Sorts the caller's array in place and returns that same instance.
            Array.Sort(versions, comparer);

            return versions;
        }

        /// <summary>
        /// The Binary flag selects the .bip format, which the verifier checks by its header;
        /// otherwise a zip is expected.
        /// </summary>
        private string GetPackageFileName(PackageFlags flags)
        {
            if ((flags & PackageFlags.Binary) == PackageFlags.Binary)
            {
                return "package.bip";
            }

            return "package.zip";
        }
    }
}
