/*
 * Adds a laid-out glyph block's quads to a quad batch that the caller has already begun with
 * enough room. The block's scale is folded into the origin and transform. When `subLayersCount` is
 * positive, every line's sub-glyph layers are added first, and then every line's main glyphs, so
 * main glyphs come after all sub-layers.
 */
using Evtero.Graphics;
using Evtero.Graphics.Batching;
using Evtero.Text;

namespace Evtero.Renderers
{
	public static class RenderGlyphBlockRenderer
	{
		public static void Render(RenderGlyphBlock renderGlyphBlock, int subLayersCount, Vector2D position, Vector2D origin, Matrix2D transform, Color color, IQuadBatch quadBatch)
		{
			Vector2D scale = renderGlyphBlock.Scale;

			if (!scale.Equals(Vector2D.One))
			{
				origin.X /= scale.X;
				origin.Y /= scale.Y;

				Matrix2D.Scale(ref transform, scale.X, scale.Y);
			}

			RenderGlyphBlockLine[] lines = renderGlyphBlock.RenderGlyphLines;

			if (subLayersCount > 0)
			{
				for (int i = 0; i < lines.Length; i++)
				{
					RenderQuad[,] RenderSubGlyphs = lines[i].RenderSubGlyphs;
					// The glyph count per line comes from `RenderGlyphs`, so the sub-glyph arrays
					// are expected to cover the same glyphs.
					quadBatch.AddGlyphs(RenderSubGlyphs, 0, lines[i].RenderGlyphs.Length, subLayersCount, position, origin, transform, color);
				}
			}

			for (int i = 0; i < lines.Length; i++)
			{
				RenderQuad[] renderGlyphs = lines[i].RenderGlyphs;
				quadBatch.AddGlyphs(renderGlyphs, 0, renderGlyphs.Length, position, origin, transform, color);
			}
		}
	}
}
