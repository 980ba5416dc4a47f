using System.Collections.Generic;

namespace RemoteResources
{
    /// <summary>
    /// The saved resource records of each bundle; Initialize loads them once before any other
    /// call.
    /// </summary>
    public interface IRemoteResourceSettings<TBundleId, TResource>
    {
        void Initialize();

        List<TResource> Get(TBundleId bundleId);

        void Set(TBundleId bundleId, List<TResource> resources);

        void Update(TResource resource);

        void Delete(TResource resource);
    }
}
