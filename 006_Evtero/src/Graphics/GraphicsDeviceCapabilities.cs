/*
 * Bit flags from bit 0 to bit 5; for example, Instancing | Bgra is 2 + 8 = 10, and None is 0.
 */
namespace Evtero.Graphics
{
    using System;

    [Flags]
    public enum GraphicsDeviceCapabilities
    {
        None = 0,
        MapBufferRange = 1 << 0,
        Instancing = 1 << 1,
        BlendMinMax = 1 << 2,
        Bgra = 1 << 3,
        CanUseTextureFiltering = 1 << 4,
        CanUseNonPowerOf2Textures = 1 << 5
    }
}
