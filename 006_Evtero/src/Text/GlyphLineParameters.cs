/*
 * Line layout settings: letter and line spacing, plus flags choosing kerning, advance, both
 * (Kerning | Advance equals 3) or neither.
 */
using System;

namespace Evtero.Text
{
    public struct GlyphLineParameters
    {
        [Flags]
        public enum Flags
        {
            None = 0,
            Kerning = 0x1,
            Advance = 0x2
        }

        public float LetterSpacing;
        public float LineSpacing;
        public Flags Apply;
    }
}
