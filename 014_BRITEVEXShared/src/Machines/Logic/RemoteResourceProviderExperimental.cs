/*
 * Fetches remote resource definitions through the base provider and supplies it with the request
 * URL and a parser for the JSON reply. The URL comes from a configured format string filled with
 * the app version, platform type and coordinate system height. DtoFactory turns the reply into
 * lists of resources keyed by game id.
 */
namespace BRITEVEX.Shared.Machines.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;

    using DynamicConfig;
    using Newtonsoft.Json;
    using global::RemoteResources;
    using SF.Common.Resources;
    using BRITEVEX.Shared.Common;
    using XLog;

    public class RemoteResourceProviderExperimental : RemoteResourceProvider<int, RemoteResource>
    {
        private static Logger Log = LogManager.Default.GetLogger("RemoteResourceProviderExperimental");

        private readonly IDeviceInfo _deviceInfo;

        private readonly ResourceManager _resourceManager;

        private readonly IDynamicConfig _config;

        public RemoteResourceProviderExperimental(IDeviceInfo deviceInfo, 
            ResourceManager resourceManager, 
            IDynamicConfig config,
            Func<HttpClient> getClient)
            : base(getClient, DtoFactory)
        {
            _deviceInfo = deviceInfo;
            _resourceManager = resourceManager;
            _config = config;
        }

        #region DTO creation

        /// <summary>
        /// Parses the reply into resource lists per game. Malformed JSON is logged and, like a null
        /// response or a missing result, yields an empty dictionary instead of an exception.
        /// </summary>
        public static Dictionary<int, List<RemoteResource>> DtoFactory(string json)
        {
            GameResourcesResponseDto response = null;
            try
            {
                response = JsonConvert.DeserializeObject(json, typeof(GameResourcesResponseDto)) as GameResourcesResponseDto;
            }
            catch (JsonException ex)
            {                
                Log.Error("Couldn't deserialize resources list", ex);
            }

            if (response == null || response.result == null)
                return new Dictionary<int, List<RemoteResource>>();

            // Each resource takes its game's id as BundleId. A repeated game_id makes ToDictionary
            // throw, because this step lies outside the try block.
            return response.result.ToDictionary(g => g.game_id, g => g.resources.Select(r => new RemoteResource
            {
                BundleId = g.game_id,
                Url = r.url,
                FileName = r.package_name,
                ResourceVersion = r.resource_version,
                Size = r.size,
            }).ToList());
        }

        #endregion

        public override string RemoteResourcesUrl
        {
            get
            {
                // The coordinate system height is passed as a string for the third format slot.
                var forIphone5 = $"{_resourceManager.CoordinateSystemHeight}";

                // The configured value is a format string: any {0} gets the application version,
                // {1} the platform type and {2} the coordinate system height.
                return string.Format(_config.Get<string>("stage_data:remote_resource_definitions_path"),
                    _deviceInfo.ApplicationVersion,
                    _deviceInfo.PlatformType,
                    forIphone5);
            }
        }

        /// <summary>
        /// Field names match the reply's JSON keys, which Json.NET binds by name.
        /// </summary>
        public class GameResourcesResponseDto
        {
            public List<GameResourcesDto> result;
        }

        public class GameResourcesDto
        {
            public int game_id;

            public List<ResourceDto> resources;
        }

        public class ResourceDto
        {
            public string package_name;

            public string resource_version;

            public string url;

            public int size;
        }
    }
}
