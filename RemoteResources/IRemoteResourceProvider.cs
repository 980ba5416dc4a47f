using System.Collections.Generic;

namespace RemoteResources
{
    /// <summary>
    /// Names the remote files that make up a bundle.
    /// </summary>
    public interface IRemoteResourceProvider<TBundleId, TResource>
    {
        List<TResource> GetRemoteResources(TBundleId bundleId);
    }
}
