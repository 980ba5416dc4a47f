/*
 * Parses the "link" parameter into a link type and, for machine and casino targets, a numeric
 * Value. "pp" and "gcp" must match exactly, while values starting with m, l or c carry a number
 * after the letter. Anything else, or no "link" key, gives Unknown.
 */
using System;
using System.Collections.Generic;

namespace BRITEVEX.Shared.Deeplinking
{
    public class OpenThroughDeeplink : DeeplinkBase
    {
        private readonly OpenThroughDeeplinkType _openThroughDeeplinkType;
        private readonly int _value;


        public OpenThroughDeeplinkType DeeplinkType
        {
            get { return _openThroughDeeplinkType; }
        }

        public int Value
        {
            get { return _value; }
        }

        public OpenThroughDeeplink(Dictionary<string, string> parameters)
            : base(parameters)
        {
            if (parameters.ContainsKey("link"))
            {
                var stringDeeplinkType = parameters["link"];
                if (stringDeeplinkType == "pp") {
                    _openThroughDeeplinkType = OpenThroughDeeplinkType.PaymentPage;
                } else if (stringDeeplinkType == "gcp")
                {
                    _openThroughDeeplinkType = OpenThroughDeeplinkType.GiftsCollectPage;
                } else if (stringDeeplinkType.StartsWith("m"))
                {
                    _openThroughDeeplinkType = OpenThroughDeeplinkType.OpenMachine;
                    // TryParse sets _value to 0 on failure, so "m12" yields OpenMachine with 12
                    // but "mx" yields OpenMachine with 0.
                    int.TryParse(stringDeeplinkType.Substring("m".Length), out _value);
                } else if (stringDeeplinkType.StartsWith("l"))
                {
                    _openThroughDeeplinkType = OpenThroughDeeplinkType.ScrollToMachine;
                    int.TryParse(stringDeeplinkType.Substring("l".Length), out _value);
                } else if (stringDeeplinkType.StartsWith("c"))
                {
                    // Only the first letter picks the type, so "casino5" would also be
                    // ScrollToCasino, with Value 0.
                    _openThroughDeeplinkType = OpenThroughDeeplinkType.ScrollToCasino;
                    int.TryParse(stringDeeplinkType.Substring("c".Length), out _value);
                }
                else
                {
                    _openThroughDeeplinkType = OpenThroughDeeplinkType.Unknown;
                }
            }
            else
            {
                // Value keeps its default of 0 here.
                _openThroughDeeplinkType = OpenThroughDeeplinkType.Unknown;
            }
        }
    }
}
