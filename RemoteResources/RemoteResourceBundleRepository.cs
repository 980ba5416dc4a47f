using System.Collections.Generic;
using System.Linq;

namespace RemoteResources
{
    /// <summary>
    /// The bundles known to a manager and its download queue, by id. Safe to use from any thread.
    /// </summary>
    public class RemoteResourceBundleRepository<TBundleId, TResource>
    {
        private readonly Dictionary<TBundleId, RemoteResourceBundle<TBundleId, TResource>> _bundles = new Dictionary<TBundleId, RemoteResourceBundle<TBundleId, TResource>>();

        /// <summary>
        /// Replaces a bundle with the same id.
        /// </summary>
        public void Add(RemoteResourceBundle<TBundleId, TResource> bundle)
        {
            lock (_bundles)
            {
                _bundles[bundle.Id] = bundle;
            }
        }

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public RemoteResourceBundle<TBundleId, TResource> Get(TBundleId bundleId)
        {
            lock (_bundles)
            {
                RemoteResourceBundle<TBundleId, TResource> bundle;
                _bundles.TryGetValue(bundleId, out bundle);
                return bundle;
            }
        }

        public TBundleId[] Ids
        {
            get
            {
                lock (_bundles)
                {
                    return _bundles.Keys.ToArray();
                }
            }
        }
    }
}
