/*
 * Carries the audio back end; a default instance reports RenderingApi.Null.
 */
namespace Evtero.Audio
{
    public struct AudioDeviceInfo
    {
        public RenderingApi RenderingApi;
    }
}
