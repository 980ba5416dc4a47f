/*
 * Applies the download queue settings for remote resources through Init.
 */
using RemoteResources;

namespace BRITEVEX.Shared.RemoteResources
{
    public interface IRemoteResourcesConfig
    {
        void Init(RemoteResourceDownloadQueueSettings remoteResourceDownloadQueueSettings);
    }
}
