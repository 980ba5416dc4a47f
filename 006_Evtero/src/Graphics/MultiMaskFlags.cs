/*
 * Two bits per mask slot: slot n enables at bit 2(n-1), and the bit above it is that slot's
 * Nearest flag. EnableAll is 1 + 4 + 16 + 64 = 85 and sets no Nearest bit.
 */
namespace Evtero.Graphics
{
    using System;

    [Flags]
    public enum MultiMaskFlags
    {
        None = 0,
        EnableMask1 = 1 << 0,
        NearestMask1 = 1 << 1,
        EnableMask2 = 1 << 2,
        NearestMask2 = 1 << 3,
        EnableMask3 = 1 << 4,
        NearestMask3 = 1 << 5,
        EnableMask4 = 1 << 6,
        NearestMask4 = 1 << 7,
        EnableAll = 
            EnableMask1 | EnableMask2 | 
            EnableMask3 | EnableMask4
    }
}
