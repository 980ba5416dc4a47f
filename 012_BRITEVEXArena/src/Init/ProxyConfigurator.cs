/*
 * Builds the list of proxies a user can pick from: a fixed "System" entry with no config URL,
 * followed by entries read from a remote YAML list. A download or parse failure is logged as a
 * warning and the method still returns what it has collected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Core.Http;
using XLog;
using DynamicConfig;
using SF.Common.Logging;
using BRITEVEX.Arena.Dev.UI;

namespace BRITEVEX.Arena.Init
{
	public class ProxyConfigurator
	{
		private static readonly Logger Log = LogManager.Default.GetLogger(typeof(ProxyConfigurator).Name);
		private const string DevStagesListUrl = "http://stage1-config.example/stage/vs_crossplatform/config/proxies.yml";
		private readonly HttpClientFactory _httpClientFactory;

		public ProxyConfigurator(HttpClientFactory httpClientFactory)
		{
			_httpClientFactory = httpClientFactory;
		}

		public async Task<SelectItemModel[]> GetProxies()
		{
			// The System entry comes first and has a null ConfigUrl, so it is in the result even
			// when everything below fails.
			var proxies = new List<SelectItemModel>
			{
				new SelectItemModel
				{
					ConfigUrl = null,
					Name = "System"
				}
			};

			try
			{
				using (var httpClient = _httpClientFactory.Create())
				{
					// No-cache and no-store headers ask caches along the way not to serve a stale
					// proxy list.
					httpClient.DefaultRequestHeaders.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue()
					{
						NoCache = true,
						NoStore = true
					};
					var content = await httpClient.GetByteArrayAsync(DevStagesListUrl).ConfigureAwait(false);
					var dynamicConfig = DynamicConfigFactory.CreateConfig(new MemoryStream(content));
					dynamicConfig.Build(new DynamicConfigOptions());
					// Each item under "proxies" must be a map with "name" and "address" keys.
					// Select is lazy, so a missing key or wrong type throws during AddRange and
					// ends up in the catch.
					var collection = dynamicConfig
						.Get<List<object>>("proxies")
						.Cast<Dictionary<object, object>>().Select(dict => new SelectItemModel
						{
							Name = (string)dict["name"],
							ConfigUrl = (string)dict["address"],
						});
					proxies.AddRange(collection);
				}
			}
			catch (Exception e)
			{
				Log.Warn(LogCategory.Network, "Unable to download proxies", e);
			}
			return proxies.ToArray();
		}
	}
}
