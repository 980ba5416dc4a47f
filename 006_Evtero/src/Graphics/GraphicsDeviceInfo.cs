/*
 * Inside Evtero.Graphics, the name RenderingApi resolves to the graphics enum, not to the audio
 * enum of the same name.
 */
namespace Evtero.Graphics
{
    public struct GraphicsDeviceInfo
    {
        public RenderingApi RenderingApi;
        public string Version;
        public string GpuName;
        public GraphicsDeviceCapabilities Capabilities;
        public int MaxTextureUnit;
        public int MaxTextureSize;
    }
}
