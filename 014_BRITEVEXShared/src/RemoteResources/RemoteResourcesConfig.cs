/*
 * Implements the remote resources configuration by only logging when Init runs; Init is virtual,
 * so subclasses can add their own setup.
 */
using RemoteResources;
using XLog;

namespace BRITEVEX.Shared.RemoteResources
{
    public class RemoteResourcesConfig : IRemoteResourcesConfig
    {
        protected readonly Logger Log = LogManager.Default.GetLogger("AndroidRemoteResourcesConfig");
        public virtual void Init(RemoteResourceDownloadQueueSettings remoteResourceDownloadQueueSettings)
        {
            Log.Info("Init remote resources config");
        }
    }
}
