/*
 * Adds the quads for a range of one glyph line, `offset` to `offset` + `count`, to a quad batch.
 * The line's scale is folded into origin and transform, and any sub-glyph layers are added before
 * the main glyphs of the same range.
 */
using Evtero.Graphics;
using Evtero.Graphics.Batching;
using Evtero.Text;

namespace Evtero.Renderers
{
	public static class RenderGlyphLineRenderer
	{
		public static void Render(RenderGlyphLine renderGlyphLine, int offset, int count, int subLayersCount, Vector2D position, Vector2D origin, Matrix2D transform, Color color, IQuadBatch quadBatch)
		{
			Vector2D scale = renderGlyphLine.Scale;

			if (!scale.Equals(Vector2D.One))
			{
				origin.X /= scale.X;
				origin.Y /= scale.Y;

				Matrix2D.Scale(ref transform, scale.X, scale.Y);
			}

			if (subLayersCount > 0)
			{
				quadBatch.AddGlyphs(renderGlyphLine.RenderSubGlyphs, offset, count, subLayersCount, position, origin, transform, color);
			}

			quadBatch.AddGlyphs(renderGlyphLine.RenderGlyphs, offset, count, position, origin, transform, color);
		}
	}
}
