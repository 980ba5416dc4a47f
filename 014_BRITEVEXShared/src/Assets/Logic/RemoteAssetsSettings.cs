/*
 * Keeps, for each bundle id, the list of package records being downloaded, both in memory and in
 * key-value storage. Initialize loads every stored list once. After that, Get returns clones,
 * while Set, Update and Delete change the in-memory list and write the whole list back under the
 * bundle id. Keys pass through a wrapper that swaps '/' for '.' before they reach storage.
 */
namespace BRITEVEX.Shared.Assets.Logic
{
    using System.Collections.Generic;
    using System.Linq;

    using Core.Settings;

    using global::RemoteResources;

    using BRITEVEX.Shared.Assets.Model;

    public class RemoteAssetsSettings : IRemoteResourceSettings<string, RemoteAssetsPackage>
    {
        #region Constants

        private readonly IKeyValueStorage _kvs;

        private readonly Dictionary<string, List<RemoteAssetsPackage>> _map;

        #endregion

        #region Constructors

        public RemoteAssetsSettings(IKeyValueStorage kvs)
        {
            // Every key goes through the wrapper, so a bundle id such as "a/b" is stored as "a.b".
            _kvs = new KeyValueStorageWrapper(kvs);
            _map = new Dictionary<string, List<RemoteAssetsPackage>>();
        }

        #endregion

        /// <summary>
        /// Must run once, before any other call: a key already created by GetInternal would make
        /// _map.Add throw. Stored entries whose value is null are skipped.
        /// </summary>
        public void Initialize()
        {
            var keys = _kvs.GetAllKeys();
            foreach (var key in keys)
            {
                var resources = _kvs.Get(key, (List<RemoteAssetsPackage>)null);
                if (resources == null)
                {
                    continue;
                }

                _map.Add(key, resources);
            }
        }

        public List<RemoteAssetsPackage> Get(string bundleId)
        {
            // An unknown id gives an empty list and leaves an empty entry in _map.
            return GetInternal(bundleId).Select(r => r.Clone()).ToList();
        }

        public void Set(string bundleId, List<RemoteAssetsPackage> resources)
        {
            // Keeps the list object already held in _map and fills it with the caller's instances
            // rather than clones.
            var reserved = GetInternal(bundleId);
            reserved.Clear();
            reserved.AddRange(resources);

            _kvs.Put(bundleId, resources);
        }

        public void Update(RemoteAssetsPackage resource)
        {
            var resources = GetInternal(resource.BundleId);

            // Records are matched by FileName. For an existing record only Offset is updated, and
            // its other fields are kept.
            var reserved = resources.Find(r => r.FileName == resource.FileName);
            if (reserved != null)
            {
                reserved.Offset = resource.Offset;
            }
            else
            {
                resources.Add(resource);
            }

            _kvs.Put(resource.BundleId, resources);
        }

        public void Delete(RemoteAssetsPackage resource)
        {
            var resources = GetInternal(resource.BundleId);

            var reserved = resources.Find(r => r.FileName == resource.FileName);
            if (reserved != null)
            {
                resources.Remove(reserved);
            }

            // The list is written back even when nothing matched.
            _kvs.Put(resource.BundleId, resources);
        }

        /// <summary>
        /// Creates the entry on first use without persisting it. Storage is written only by Set,
        /// Update and Delete.
        /// </summary>
        private List<RemoteAssetsPackage> GetInternal(string bundleId)
        {
            List<RemoteAssetsPackage> resources;
            if (!_map.TryGetValue(bundleId, out resources))
            {
                resources = new List<RemoteAssetsPackage>();
                _map.Add(bundleId, resources);
            }

            return resources;
        }

        #region NestedTypes

        /// <summary>
        /// Translates keys between the form callers use and the form that is stored. Clear takes no
        /// key and passes straight through.
        /// </summary>
        private class KeyValueStorageWrapper : IKeyValueStorage
        {
            private const char EscapedChar = '/';
            private const char Delimiter = '.';

            private readonly IKeyValueStorage _origin;

            public KeyValueStorageWrapper(IKeyValueStorage origin)
            {
                _origin = origin;
            }


            private string Wrap(string key)
            {
                return key.Replace(EscapedChar, Delimiter);
            }


            /// <summary>
            /// Reverses Wrap for GetAllKeys; a '.' that was already part of an id also comes back
            /// as '/'.
            /// </summary>
            private string Unwrap(string key)
            {
                return key.Replace(Delimiter, EscapedChar);
            }

            public T Get<T>(string key, T defaultValue)
            {
                return _origin.Get(Wrap(key), defaultValue);
            }

            public void Put<T>(string key, T value)
            {
                _origin.Put(Wrap(key), value);
            }

            public void Clear()
            {
                _origin.Clear();
            }

            public void Remove(string key)
            {
                _origin.Remove(Wrap(key));
            }

            public bool IsSet<T>(string key)
            {
                return _origin.IsSet<T>(Wrap(key));
            }

            public IList<string> GetAllKeys()
            {
                return _origin.GetAllKeys().Select(Unwrap).ToList();
            }

            public bool TryGet<T>(string key, out T value)
            {
                return _origin.TryGet(Wrap(key), out value);
            }
        }

        #endregion
    }
}
