/*
 * Runs the stage step of startup. It applies a proxy when the platform supports one and stores the
 * chosen server URL. It then downloads that stage's dynamic config, registers it in the component
 * context and resolves the local notifications scheduler before completing. The steps run in
 * order: the config download reads the URL that SetStage has just written.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using Core.Http;
using XLog;
using DynamicConfig;
using Evtero;
using SF.Common.Controllers;
using SF.Common.Controllers.Infra;
using SF.Common.Logging;
using SF.Common.UI;
using SF.Common.UI.ViewContext;
using BRITEVEX.Arena.Dev.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Notifications;
using BRITEVEX.Shared.Settings;
using Core.Network;

namespace BRITEVEX.Arena.Init
{
	public class StageConfigurationController : ControllerWithResultBase
	{
		private readonly ExecutionStrategies _executionStrategies;
		private readonly ViewContext.Factory _viewContextFactory;
		private readonly IProxyConfigurator _webProxyFactory;
		private readonly StageConfigurator _stageConfigurator;
		private readonly ProxyConfigurator _proxyConfigurator;
		private readonly AppSettings _appSettings;
		private readonly IComponentContext _componentContext;
		private readonly UIFactory _uiFactory;
		private LocalNotificationsScheduler _localNotificationsScheduler;
		private static readonly Logger Log = LogManager.Default.GetLogger(typeof(StageConfigurationController).Name);

		public StageConfigurationController(
			StageConfigurator stageConfigurator,
			ProxyConfigurator proxyConfigurator,
			AppSettings appSettings,
			IComponentContext componentContext,
			UIFactory uiFactory,
			ExecutionStrategies executionStrategies,
			ViewContext.Factory viewContextFactory,
			IProxyConfigurator webProxyFactory, HttpClientFactory httpClientFactory)
		{
			_stageConfigurator = stageConfigurator;
			_proxyConfigurator = proxyConfigurator;
			_appSettings = appSettings;
			_componentContext = componentContext;
			_uiFactory = uiFactory;
			_executionStrategies = executionStrategies;
			_viewContextFactory = viewContextFactory;
			_webProxyFactory = webProxyFactory;
		}

		protected override void OnInitialize()
		{
			ViewContext = _viewContextFactory(Canvas, "");
		}

		/// <summary>
		/// Because this is async void, the base class does not wait on these awaits. Completion is
		/// signalled only by the Complete call at the end.
		/// </summary>
		protected override async void OnStart()
		{
			await SetProxy();
			await SetStage();

			var config = await _stageConfigurator.LoadStageDynamicConfig(_appSettings.CurrentServerUrl.Value, StopToken);

			// The config is registered before LocalNotificationsScheduler is resolved, so that
			// resolve can depend on the loaded config.
			_componentContext.Register(b =>
			{
				b.RegisterInstance(config);
			});

			_localNotificationsScheduler = _componentContext.Resolve<LocalNotificationsScheduler>();

			Complete(Unit.Nothing);
		}

		private async Task SetStage()
		{

			var serverUrl = await SelectStage();
			_appSettings.CurrentServerUrl.Value = serverUrl;
		}

		private async Task SetProxy()
		{
			if (!_webProxyFactory.IsProxySupported)
			{
				Log.Debug("Proxy is not Supported");
				return;
			}
			Log.Debug("Proxy is Supported");

			_webProxyFactory.UseSystemProxy();

			// A proxy is chosen only when no value is stored yet. A null value leaves the system
			// proxy, set just above, in use.
			if (!_appSettings.CurrentProxyUrl.HasValue)
			{
				var address = await SelectProxy();
				_appSettings.CurrentProxyUrl.Value = address;
			}
			if (_appSettings.CurrentProxyUrl.Value != null)
			{
				Log.Debug("Use proxy: " + _appSettings.CurrentProxyUrl.Value);
				_webProxyFactory.UseProxy(_appSettings.CurrentProxyUrl.Value);
			}
		}

		protected override void OnStop()
		{
		}

		protected override void OnDispose()
		{
			ViewContext.Dispose();
		}

		/// <summary>
		/// Always returns the production config URL.
		/// </summary>
		private async Task<string> SelectStage()
		{
			return StageConfigurator.ProdConfigUrl;
		}

		/// <summary>
		/// Always returns null, so when no proxy is stored only the system proxy is used.
		/// </summary>
		private async Task<string> SelectProxy()
		{
			return null;
		}
	}
}
