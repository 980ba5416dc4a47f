using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace RemoteResources
{
    /// <summary>
    /// Loads the resource list of all bundles from RemoteResourcesUrl; dtoFactory turns the
    /// response text into resources by bundle id.
    /// </summary>
    public abstract class RemoteResourceProvider<TBundleId, TResource> : IRemoteResourceProvider<TBundleId, TResource>
        where TResource : ICanClone<TResource>
    {
        private readonly Func<HttpClient> _getClient;

        private readonly Func<string, Dictionary<TBundleId, List<TResource>>> _dtoFactory;

        private Dictionary<TBundleId, List<TResource>> _resources = new Dictionary<TBundleId, List<TResource>>();

        protected RemoteResourceProvider(Func<HttpClient> getClient, Func<string, Dictionary<TBundleId, List<TResource>>> dtoFactory)
        {
            _getClient = getClient;
            _dtoFactory = dtoFactory;
        }

        public abstract string RemoteResourcesUrl { get; }

        public async Task Initialize()
        {
            var url = RemoteResourcesUrl;
            string text;
            try
            {
                using (var client = _getClient())
                {
                    text = await client.GetStringAsync(url);
                }
            }
            catch (HttpRequestException e)
            {
                throw new RemoteResourceException(string.Format("Failed to load remote resources from {0}", url), e);
            }
            _resources = _dtoFactory(text);
        }

        /// <summary>
        /// Copies, so callers may change them; an unknown id gives an empty list.
        /// </summary>
        public List<TResource> GetRemoteResources(TBundleId bundleId)
        {
            List<TResource> resources;
            if (_resources.TryGetValue(bundleId, out resources))
            {
                return resources.Select(r => r.Clone()).ToList();
            }
            return new List<TResource>();
        }
    }
}
