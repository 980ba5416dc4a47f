/*
 * Abstract base for link handlers: subclasses get the root event aggregator and must handle a link
 * string with its LinkType and implement disposal.
 */
using System;

namespace BRITEVEX.Shared.Common
{
    public abstract class ParamsMapperBase : IDisposable {
        protected readonly RootEventAggregator RootEventAggregator;

        protected ParamsMapperBase(RootEventAggregator rootEventAggregator)
        {
            RootEventAggregator = rootEventAggregator;
        }

        public abstract void HandleLink(Tuple<string, LinkType> data);
        public abstract void Dispose();
    }
}
