/*
 * Render-ready single line: one quad per glyph, quads per [layer, glyph] for sub-glyphs, and the
 * texture, scale and bounds to draw them with; the buffers may be longer than Count.
 */
using Evtero.Graphics;
using Evtero.Renderers;

namespace Evtero.Text
{
    public struct RenderGlyphLine
    {
        public RenderQuad[] RenderGlyphs;
        public RenderQuad[,] RenderSubGlyphs;
        public int Count;
        public Texture2D Texture;
        public Vector2D Scale;
        public SizeF Bounds;

        /// <summary>
        /// Shared zero-layer quad grid.
        /// </summary>
        public static readonly RenderQuad[,] EmptyRenderQuads = new RenderQuad[0, 0];

        public static readonly RenderGlyphLine EmptyRenderGlyphLine = new RenderGlyphLine
        {
            Bounds = SizeF.Empty,
            Count = 0,
            Texture = null,
            Scale = Vector2D.Zero,
            RenderGlyphs = new RenderQuad[0],
            RenderSubGlyphs = new RenderQuad[0, 0]
        };
    }
}
