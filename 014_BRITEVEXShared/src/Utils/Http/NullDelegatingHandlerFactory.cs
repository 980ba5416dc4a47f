/*
 * Wraps each inner handler passed to Create in a new NullDelegatingHandler from Core.Http.Dev.
 */
using System.Net.Http;
using Core.Http;
using Core.Http.Dev;

namespace BRITEVEX.Shared.Utils.Http
{
    public class NullDelegatingHandlerFactory : IDelegatingHandlerFactory
    {
        public DelegatingHandler Create(HttpMessageHandler innerHandler)
        {
            return new NullDelegatingHandler(innerHandler);
        }
    }
}
