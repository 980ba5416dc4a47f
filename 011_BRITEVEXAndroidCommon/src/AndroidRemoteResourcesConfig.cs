/*
 * Android remote resources config whose Init only writes a log line and reads nothing from the
 * queue settings.
 */
using BRITEVEX.Shared.RemoteResources;

namespace BRITEVEX.Android.Common
{
    public class AndroidRemoteResourcesConfig : RemoteResourcesConfig
	{
        public override void Init(global::RemoteResources.RemoteResourceDownloadQueueSettings remoteResourceDownloadQueueSettings)
		{
            Log.Info("Init Android remote resources config");
		}
	}
}
