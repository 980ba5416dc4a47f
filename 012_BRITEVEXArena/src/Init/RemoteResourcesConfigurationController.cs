/*
 * Initializes the remote resources config with the download queue settings when the controller
 * starts, then completes at once with an empty result. Initialize, stop and dispose do nothing.
 */
using SF.Common.Controllers;
using SF.Common.Controllers.Infra;
using RemoteResources;
using Evtero;
using BRITEVEX.Shared.RemoteResources;

namespace BRITEVEX.Arena.Init
{
	public class RemoteResourcesConfigurationController : ControllerWithResultBase
	{
		private readonly IRemoteResourcesConfig _remoteResourcesConfig;
		private readonly RemoteResourceDownloadQueueSettings _remoteResourceDownloadQueueSettings;

		public RemoteResourcesConfigurationController(
			IRemoteResourcesConfig remoteResourcesConfig,
			RemoteResourceDownloadQueueSettings remoteResourceDownloadQueueSettings)
		{
			_remoteResourcesConfig = remoteResourcesConfig;
			_remoteResourceDownloadQueueSettings = remoteResourceDownloadQueueSettings;
		}

		protected override void OnInitialize()
		{
		}

		protected override void OnStart()
		{
			// Init runs synchronously before Complete, so the config is ready for whichever step
			// awaits this controller's result.
			_remoteResourcesConfig.Init(_remoteResourceDownloadQueueSettings);

			Complete(Unit.Nothing);
		}

		protected override void OnStop()
		{
		}

		protected override void OnDispose()
		{
		}
	}
}
