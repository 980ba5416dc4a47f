/*
 * Flags from Instancing at bit 0 to SpecularAoMap at bit 8; for example, NormalMap | Reflect is
 * 128 + 2 = 130, and None is 0.
 */
namespace Evtero.Graphics
{
    using System;

    [Flags]
    public enum LightProgramDefines : ulong
    {
        None = 0UL,
        Instancing = 1UL << 0,
        Reflect = 1UL << 1,
        AmbientColor = 1UL << 2,
        DiffuseColor = 1UL << 3,
        SpecularColor = 1UL << 4,
        DiffuseSpot = 1UL << 5,
        SpecularSpot = 1UL << 6,
        NormalMap = 1UL << 7,
        SpecularAoMap = 1UL << 8,
    }
}
