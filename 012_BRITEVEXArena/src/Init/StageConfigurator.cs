/*
 * Downloads YAML configs over HTTP. GetStages lists selectable stages and has two fallbacks.
 * LoadStageDynamicConfig builds the dynamic config for a URL and falls back to a bundled file of
 * the same name when the download or a check fails. Built configs are filtered by platform and
 * version prefixes. A downloaded config must not be older than the app version.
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
using SF.Common.Resources;
using BRITEVEX.Arena.Dev.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Settings;
using System.Threading;

namespace BRITEVEX.Arena.Init
{
	public class StageConfigurator
	{
		private static readonly Logger Log = LogManager.Default.GetLogger(typeof(StageConfigurator).Name);
		public const string ProdConfigUrl = "https://config.example/app/vds_crossplatform/config/Prod.yml";
		private const string DevStagesListUrl = "http://stage-config.example/app/vds_crossplatform/config/stages.yml";
		private const string OldDevStagesListUrl = "http://stage2-config.example/stage/vs_crossplatform/config/stages.yml";
		private readonly IDeviceInfo _deviceInfo;
		private readonly IResourceManager _resourceManager;
		private readonly HttpService _httpService;
		private readonly AppSettings _appSettings;

		public StageConfigurator(IDeviceInfo deviceInfo, IResourceManager resourceManager,
			HttpService httpService, AppSettings appSettings)
		{
			_deviceInfo = deviceInfo;
			_resourceManager = resourceManager;
			_httpService = httpService;
			_appSettings = appSettings;
		}

		/// <summary>
		/// Tries the current stages list, then the older one. If both fail, it returns a single
		/// production entry instead of throwing.
		/// </summary>
		public async Task<SelectItemModel[]> GetStages(CancellationToken token)
		{
			try
			{
				return await GetStagesLocal(DevStagesListUrl, token);
			}
			catch
			{
				Log.Error(string.Format("Failed loading from {0}.", DevStagesListUrl));
				try
				{
					return await GetStagesLocal(OldDevStagesListUrl, token);
				}
				catch
				{
					Log.Error(string.Format("Failed loading from {0}.", OldDevStagesListUrl));
					return new[]
					{
						new SelectItemModel()
						{
							ConfigUrl = ProdConfigUrl,
							Name = "Production (Stages.yml loading failed)"
						}
					};
				}
			}
		}

		/// <summary>
		/// Each item under "stages" must be a map with "name" and "configUrl" keys. ToArray forces
		/// evaluation, so bad entries throw here and reach the caller's fallback.
		/// </summary>
		private async Task<SelectItemModel[]> GetStagesLocal(string stagePath, CancellationToken token)
		{
			var stream = await GetConfigBytes(stagePath, token);
			var dynamicConfig = DynamicConfigFactory.CreateConfig(stream);
			dynamicConfig.Build(new DynamicConfigOptions());
			return dynamicConfig
				.Get<List<object>>("stages")
				.Cast<Dictionary<object, object>>().Select(dict => new SelectItemModel
				{
					Name = (string)dict["name"],
					ConfigUrl = (string)dict["configUrl"],
				}).ToArray();
		}

		private async Task<Stream> GetConfigBytes(string url, CancellationToken stopToken)
		{
			var builder = new Facebook.Common.UriQueryBuilder(url);
			// A random "rnd" value in [0, int.MaxValue) makes each URL unique. Together with the
			// no-cache headers, this keeps cached copies from being served.
			builder.AppendArgument("rnd", new Random().Next(int.MaxValue));
			var target = builder.Build();
			var request = new HttpRequest(HttpMethod.Get, target);

			var httpResponse = await _httpService
				.GetByteArrayResponse(request, stopToken, c =>
				{
					c.DefaultRequestHeaders.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue()
					{
						NoCache = true,
						NoStore = true,
					};
				})
				.ConfigureAwait(false);
			return new MemoryStream(httpResponse.GetResult());
		}

		public async Task<IDynamicConfig> LoadStageDynamicConfig(string url, CancellationToken token)
		{
			Log.Info("Loading dynamic config: " + url);
			try
			{
				using (var stream = await GetConfigBytes(url, token))
				{
					return CreateAndConfigure(stream);
				}
			}
			catch (Exception e)
			{
				// The flag is set before the bundled file is opened. That file is found by the
				// URL's file name in the "DynamicConfig" content; for example, a URL ending in
				// /Prod.yml opens Prod.yml.
				_appSettings.IsLocalDynamicConfig.Value = true;
				var fileName = Path.GetFileName(url);
				Log.Error("Dynamic config loading failed. Taking default one " + fileName, e);
				using (var stream = _resourceManager.GetContentManager("DynamicConfig").OpenStream(fileName))
				{
					// The version check is skipped for the bundled file. Failures here are not
					// caught and reach the caller.
					return CreateAndConfigure(stream, true);
				}
			}
		}

		/// <summary>
		/// Rejects null or empty streams and configs with no keys. The prefixes are the platform
		/// prefixes plus the app version without dots; for example, 1.2.3 becomes 123.
		/// </summary>
		private IDynamicConfig CreateAndConfigure(Stream stream, bool skipVersionCheck = false)
		{
			if (stream == null || stream.Length == 0)
			{
				throw new InvalidOperationException("Empty dynamic config is not allowed");
			}

			var dynConfig = DynamicConfigFactory.CreateConfig(stream);
			var prefixes = new List<string>(3);
			prefixes.AddRange(_deviceInfo.PlatformConfigPrefixes);
			prefixes.Add(_deviceInfo.ApplicationVersion.Replace(".", string.Empty));

			var config = new DynamicConfigOptions
			{
				Prefixes = prefixes,
				AppVersion = new Version(_deviceInfo.ApplicationVersion),
				VersionComparer = VersionComparer.Weak
			};

			dynConfig.Build(config);

			if (!dynConfig.AllKeys.Any())
			{
				throw new InvalidOperationException("Dynamic config doesn't contain any key");
			}

			// Example: with app version 1.2.0, a config:version of 1.1.9 is rejected and 1.2.0 or
			// higher is accepted. A missing or malformed version makes Version.Parse throw.
			if (!skipVersionCheck)
			{
				var cfgVersion = Version.Parse(dynConfig.Get<string>("config:version"));
				if (cfgVersion.CompareTo(Version.Parse(_deviceInfo.ApplicationVersion)) < 0)
				{
					throw new InvalidOperationException("Dynamic config version doesn't supported");
				}
			}
			return dynConfig;
		}
	}
}
