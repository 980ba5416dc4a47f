/*
 * Keeps a list of RemoteResource records per bundle id in memory and mirrors each change to
 * key-value storage, using the id as a decimal string key. Initialize loads every stored list
 * whose key parses as an int. Get hands out clones, while Set, Update and Delete change the cached
 * list and then write the whole list back. A bundle id not seen before gets an empty list on first
 * access.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Settings;
using RemoteResources;

namespace BRITEVEX.Shared.Machines.Logic
{
    public class RemoteResourceSettings : IRemoteResourceSettings<int, RemoteResource>
    {
        private readonly IKeyValueStorage _kvs;

        private readonly Dictionary<int, List<RemoteResource>> _map;

        public RemoteResourceSettings(IKeyValueStorage kvs)
        {
            _kvs = kvs;

            _map = new Dictionary<int, List<RemoteResource>>();
        }

        /// <summary>
        /// Stored data is visible only after this runs. It uses Dictionary.Add, so a second call,
        /// or a call after an entry for the same id was already created, throws on the duplicate
        /// key.
        /// </summary>
        public void Initialize()
        {
            foreach (string key in _kvs.GetAllKeys())
            {
                int bundleId;
                if (int.TryParse(key, out bundleId))
                {
                    var resources = _kvs.Get<List<RemoteResource>>(key, null);
                    if (resources != null)
                    {
                        _map.Add(bundleId, resources);
                    }
                }
            }
        }

        public List<RemoteResource> Get(int bundleId)
        {
            // Callers get shallow clones, so changing a returned record's fields leaves the cache
            // untouched.
            return GetInternal(bundleId).Select(r => r.Clone()).ToList();
        }

        public void Set(int bundleId, List<RemoteResource> resources)
        {
            List<RemoteResource> storage = GetInternal(bundleId);

            storage.Clear();
            // The caller's instances are kept as they are rather than copied, so later changes to
            // them also change the cache.
            storage.AddRange(resources);

            _kvs.Put(bundleId.ToString(), resources);
        }

        public void Update(RemoteResource resource)
        {
            List<RemoteResource> storage = GetInternal(resource.BundleId);

            // Records are matched by FileName within the bundle. On a match only Offset is copied
            // over; the stored record's other fields stay as they were.
            RemoteResource r = storage.Find(r2 => r2.FileName == resource.FileName);

            if (r != null)
            {
                r.Offset = resource.Offset;
            }
            else
            {
                storage.Add(resource);
            }

            _kvs.Put(resource.BundleId.ToString(), storage);
        }
        public void Delete(RemoteResource resource)
        {
            List<RemoteResource> storage = GetInternal(resource.BundleId);

			var r = storage.Find(r2 => r2.FileName == resource.FileName);

			if (r != null)
			{
				storage.Remove(r);
			}

            _kvs.Put(resource.BundleId.ToString(), storage);
        }

        private List<RemoteResource> GetInternal(int bundleId)
        {
            List<RemoteResource> storage;
            if (!_map.TryGetValue(bundleId, out storage))
            {
                storage = new List<RemoteResource>();
                _map.Add(bundleId, storage);
            }

            return storage;
        }
    }
}
