/*
 * Gifts deep link that only passes its parameters to the base class.
 */
using System.Collections.Generic;

namespace BRITEVEX.Shared.Deeplinking
{
    public class OpenGiftsDeeplink : DeeplinkBase
    {
        public OpenGiftsDeeplink(Dictionary<string, string> parameters)
            : base(parameters)
        {
        }

    }
}
