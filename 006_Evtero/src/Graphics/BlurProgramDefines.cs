/*
 * Bit flags stored as ulong. No member uses bit 0: Radius1 to Radius7 take bits 1 to 7, Replace
 * bit 8 and PremultAlpha bit 9.
 */
namespace Evtero.Graphics
{
    using System;

    [Flags]
    public enum BlurProgramDefines : ulong
    {
        Radius1 = 1UL << 1,
        Radius2 = 1UL << 2,
        Radius3 = 1UL << 3,
        Radius4 = 1UL << 4,
        Radius5 = 1UL << 5,
        Radius6 = 1UL << 6,
        Radius7 = 1UL << 7,
        Replace = 1UL << 8,
        PremultAlpha = 1UL << 9,
    }
}
