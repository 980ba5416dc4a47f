/*
 * Render-ready text: its quad lines, their texture, a scale vector and the overall bounds.
 */
using Evtero.Graphics;

namespace Evtero.Text
{
    public struct RenderGlyphBlock
    {
        public RenderGlyphBlockLine[] RenderGlyphLines;
        public Texture2D Texture;
        public Vector2D Scale;
        public SizeF Bounds;
    }
}
