/*
 * Keeps one converter per input/output type pair in a dictionary keyed by the full name of the
 * closed generic interface. Register must run for a pair before GetProvider asks for it.
 */
using System.Collections.Generic;

namespace ReelsEngine.BaseGame.ReelNetAPI
{
    public class ProviderFactory : IProviderFactory
    {
        Dictionary<string, IProvider> _map;

        public ProviderFactory()
        {
            _map = new Dictionary<string, IProvider>();
        }

        public IProvider<Tin, Tout> GetProvider<Tin, Tout>()
        {
            string hash = MakeHash<Tin, Tout>();

            // An unregistered pair makes the indexer throw KeyNotFoundException.
            return _map[hash] as IProvider<Tin, Tout>;
        }


        public void Register<Tin, Tout>(IProvider<Tin, Tout> provider)
        {
            // Dictionary.Add throws ArgumentException if the same pair is registered twice.
            _map.Add(MakeHash<Tin, Tout>(), provider);
        }

        private string MakeHash<Tin, Tout>()
        {
            return typeof(IProvider<Tin, Tout>).FullName;
        }
    }
}
