/*
 * Quad batching contract: Begin, batch setup by texture and quad count, and calls that add single
 * quads with explicit texture coordinates, runs of glyph quads, sprite frames, or texture regions.
 * Each add call takes an origin, a Matrix2D transform and a color.
 */
namespace Evtero.Graphics.Batching
{
    public interface IQuadBatch
    {
        RenderSupport RenderSupport { get; }
        void Begin();

        void BeginBatch(Texture2D texture, int quadCount);
        void PrepareNextBatch(Texture2D texture, int quadCount);

        void AddQuad(RectangleF destRect, float u1, float v1, float u2, float v2, Vector2D origin, Matrix2D transform, Color color);
        void AddGlyphs(RenderQuad[] glyphs, int offset, int count, Vector2D position, Vector2D origin, Matrix2D transform, Color color);

        /// <summary>
        /// This overload takes glyph quads as a rectangular array along with a subLayersCount, in
        /// addition to the offset and count.
        /// </summary>
        void AddGlyphs(RenderQuad[,] glyphs, int offset, int count, int subLayersCount, Vector2D position,
            Vector2D origin, Matrix2D transform, Color color);

        void AddSprite(SpriteFrame frame, Vector2D position, Vector2D origin, Matrix2D transform, Color color);
        void AddTexture(Texture2D texture, RectangleF destRect, Rectangle srcRect, Vector2D origin, Matrix2D transform, Color color);
    }
}
