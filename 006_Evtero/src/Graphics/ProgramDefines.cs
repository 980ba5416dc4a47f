/*
 * Bit flags combined into a ulong define mask. No member uses bit 0: Coloring starts at bit 1 and
 * MultiMaskXor ends at bit 28. Texturing2 to Texturing4 sit at bits 5 to 7, and a modulate and add
 * pair follows for the base color and for each of three more colors. Mask, YUV, color offset and
 * four multi-mask bits come after these, with the add, multiply and xor choices above them.
 */
namespace Evtero.Graphics
{
    using System;

    [Flags]
    public enum ProgramDefines : ulong
    {
        None = 0UL,
        Coloring =          1UL << 1,
        Texturing =         1UL << 2,
        AlphaTexture =      1UL << 3,
        PremultAlpha =      1UL << 4,
        Texturing2 =        1UL << 5,
        Texturing3 =        1UL << 6,
        Texturing4 =        1UL << 7,
        ColorModulate =     1UL << 8,
        ColorAdd =          1UL << 9,
        ColorReplace =     1UL << 10,
        Color1Modulate =   1UL << 11,
        Color1Add =        1UL << 12,
        Color2Modulate =   1UL << 13,
        Color2Add =        1UL << 14,
        Color3Modulate =   1UL << 15,
        Color3Add =        1UL << 16,
        ColorAdjust =      1UL << 17,
        Mask =             1UL << 18,
        YuvTexturing =     1UL << 19,
        YuvAlpha =         1UL << 20,
        ColorOffset =      1UL << 21,
        MultiMask1 =       1UL << 22,
        MultiMask2 =       1UL << 23,
        MultiMask3 =       1UL << 24,
        MultiMask4 =       1UL << 25,
        /// <summary>
        /// MultiMaskAll joins bits 22 to 25: 4194304 + 8388608 + 16777216 + 33554432 = 62914560,
        /// which is 0x3C00000.
        /// </summary>
        MultiMaskAll = 
            MultiMask1 | MultiMask2 | 
            MultiMask3 | MultiMask4,
        MultiMaskAdd =     1UL << 26,
        MultiMaskMult =    1UL << 27,
        MultiMaskXor =     1UL << 28,
    }
}
