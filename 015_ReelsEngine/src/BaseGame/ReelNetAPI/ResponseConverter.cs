/*
 * Converts a response into another type by fetching the matching provider from the factory on
 * every call.
 */
using System;

namespace ReelsEngine.BaseGame.ReelNetAPI
{

    public class ResponseConverter
    {
        IProviderFactory providerFactory;

        public ResponseConverter(IProviderFactory providerFactory)
        {
            this.providerFactory = providerFactory;
        }

        public Tout Convert<Tin, Tout>(Tin response)
        {
            // With ProviderFactory, a pair that was never registered throws here.
            return providerFactory.GetProvider<Tin, Tout>().ConvertObject(response);
        }
    }
}
