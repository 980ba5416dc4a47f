/*
 * Builds one remote resource per game from a game list and hands out copies of them by bundle id,
 * which is the game's id. Lookups return nothing until SetGames has run.
 */
namespace BRITEVEX.Shared.Machines.Logic
{
    using System.Collections.Generic;
    using System.Linq;

    using global::RemoteResources;
    using BRITEVEX.Shared.Common.Model;

    public class RemoteResourceProvider : IRemoteResourceProvider<int, RemoteResource>
    {
        private readonly UriResolver _uriResolver;

        private Dictionary<int, List<RemoteResource>> _remoteResources;

        public RemoteResourceProvider(UriResolver uriResolver)
        {
            _uriResolver = uriResolver;
        }

        public List<RemoteResource> GetRemoteResources(int bundleId)
        {
            var resources = new List<RemoteResource>();
            if (_remoteResources != null && _remoteResources.ContainsKey(bundleId))
            {
                // Clones are returned, so callers can change them without touching the stored
                // entries. An unknown id, or no SetGames call yet, gives an empty list.
                resources.AddRange(_remoteResources[bundleId].Select(p => p.Clone()));
            }
            
            return resources;
        }

        public void SetGames(IEnumerable<GameModel> games)
        {
            // Each call replaces the whole earlier set. A repeated GameId makes ToDictionary
            // throw.
            _remoteResources =
                games.ToDictionary(
                    g => g.GameId,
                    g => new List<RemoteResource> { new RemoteResource {
                        BundleId = g.GameId,
                        Url = _uriResolver.ResolveResource(g.ResourceFile),
                        FileName = g.ResourceFile.Substring(g.ResourceFile.IndexOf('/') + 1),
                        ResourceVersion = g.Version,
                        IconVersion = g.GameIconVer.ToString(),
                        Size = 0
                    }});
        }
    }
}
