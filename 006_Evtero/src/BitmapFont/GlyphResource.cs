/*
 * Sequential layout with 4-byte packing fixes field order and alignment of glyph records;
 * internals are visible to the BitmapFontCompiler assembly.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: InternalsVisibleTo("BitmapFontCompiler")]

namespace Evtero.BitmapFont
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct GlyphResource
    {
        public Rectangle SourceRectangle;
        public Point Offset;
        public int Id;
        public int XAdvance;
    }
}
