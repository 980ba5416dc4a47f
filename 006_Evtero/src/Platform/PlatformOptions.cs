/*
 * Platform settings with defaults: refresh divider 1, MapBufferRange capability, and zero sound
 * sources until set.
 */
using Evtero.Graphics;

namespace Evtero.Platform
{
    public class PlatformOptions
    {
        public int SoundSources;
        public GraphicsDeviceCapabilities UseCapabilities;
        public uint RefreshRateDivider;
        public PlatformOptions()
        {
            RefreshRateDivider = 1;
            UseCapabilities = GraphicsDeviceCapabilities.MapBufferRange;
        }
    }
}
