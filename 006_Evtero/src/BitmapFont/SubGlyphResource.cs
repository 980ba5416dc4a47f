/*
 * Sequential, 4-byte packed record of a source rectangle and offset; internals are visible to
 * BitmapFontCompiler.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: InternalsVisibleTo("BitmapFontCompiler")]

namespace Evtero.BitmapFont
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct SubGlyphResource
    {
        public Rectangle SourceRectangle;
        public Point Offset;
    }
}
