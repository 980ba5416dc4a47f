/*
 * Holds the settings for one share: the sharing event, the OG action string, the URL parameter
 * name and a map of extra URL parameters.
 */
namespace BRITEVEX.Shared.Gifts.Facade
{
    using System.Collections.Generic;

    using BRITEVEX.Shared.Gifts.Model.Sharings;

    internal class SharingDetails
    {
        public SharingEvent Event { get; set; }
        public string OgAction { get; set; }
        public Dictionary<string, string> UrlParameters { get; set; }
        public string UrlParamName { get; set; }

        public SharingDetails(SharingEvent @event, string ogAction, string urlParamName, Dictionary<string, string> urlParameters = null)
        {
            Event = @event;
            OgAction = ogAction;
            UrlParamName = urlParamName;
            // A null map becomes an empty dictionary, so UrlParameters is non-null right after
            // construction.
            UrlParameters = urlParameters ?? new Dictionary<string, string>();
        }
    }
}
