using System.Collections.Generic;

namespace RemoteResources
{
    /// <summary>
    /// The unit the manager downloads: all resources of one id.
    /// </summary>
    public class RemoteResourceBundle<TBundleId, TResource>
    {
        public RemoteResourceBundle()
        {
            Resources = new List<TResource>();
        }

        public TBundleId Id { get; set; }

        public List<TResource> Resources { get; private set; }
    }
}
