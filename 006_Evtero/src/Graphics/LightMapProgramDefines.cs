/*
 * BlurRadius1 to BlurRadius3 take bits 1 to 3 (values 2, 4 and 8).
 */
namespace Evtero.Graphics
{
    using System;

    [Flags]
    public enum LightMapProgramDefines : ulong
    {
        BlurRadius1 = 1UL << 1,
        BlurRadius2 = 1UL << 2,
        BlurRadius3 = 1UL << 3,
    }
}
