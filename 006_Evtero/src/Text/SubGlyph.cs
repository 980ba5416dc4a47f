/*
 * SubGlyph and Glyph store a glyph's pixel size, placement offset and texture coordinates; the
 * coordinates come from multiplying the source rectangle by the reciprocal texture size. Glyph
 * adds an Id, matched against characters and kerning pairs, and a Width used as its advance.
 * Example: X 32 and width 16 with an invTexWidth of 1/256 give U1 0.125 and U2 0.1875.
 */
using Evtero.Renderers;

namespace Evtero.Text
{
    public class SubGlyph
    {
        /// <summary>
        /// Sub-glyph used in place of missing entries.
        /// </summary>
        public static readonly SubGlyph EmptySubGlyph = new SubGlyph(Rectangle.Empty, Point.Zero, 0, 0);

        public readonly Point Offset;
        public readonly int SourceWidth;
        public readonly int SourceHeight;
        public readonly float U1, V1, U2, V2;

        public SubGlyph(Rectangle sourceRect, Point offset, float invTexWidth, float invTexHeight)
        {
            Offset = offset;
            SourceWidth = sourceRect.Width;
            SourceHeight = sourceRect.Height;
            U1 = sourceRect.X * invTexWidth;
            V1 = sourceRect.Y * invTexHeight;
            U2 = (sourceRect.X + SourceWidth) * invTexWidth;
            V2 = (sourceRect.Y + SourceHeight) * invTexHeight;
        }
    }

    public class Glyph
    {
        public static readonly Glyph EmptyGlyph = new Glyph(0, Rectangle.Empty, Point.Zero, Size.Empty, 0, 0);
        /// <summary>
        /// Id 13 marks a carriage return; MarkupCreator breaks lines on it.
        /// </summary>
        public static readonly Glyph ReturnCarretGlyph = new Glyph(13, Rectangle.Empty, Point.Zero, Size.Empty, 0, 0);

        public readonly int Id;
        public readonly Point Offset;
        /// <summary>
        /// Width is the advance; SourceWidth is the width of the drawn quad.
        /// </summary>
        public readonly int Width;
        public readonly int Height;
        public readonly int SourceWidth;
        public readonly int SourceHeight;
        public readonly float U1, V1, U2, V2;

        public Glyph(int id, Rectangle sourceRect, Point offset, Size dimension, float invTexWidth, float invTexHeight)
        {
            Id = id;
            Offset = offset;
            Width = dimension.Width;
            Height = dimension.Height;
            SourceWidth = sourceRect.Width;
            SourceHeight = sourceRect.Height;
            U1 = sourceRect.X * invTexWidth;
            V1 = sourceRect.Y * invTexHeight;
            U2 = (sourceRect.X + SourceWidth) * invTexWidth;
            V2 = (sourceRect.Y + SourceHeight) * invTexHeight;
        }
    }
}
