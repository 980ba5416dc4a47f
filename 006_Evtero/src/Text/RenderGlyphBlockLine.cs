/*
 * One text line's quads, plus a two-dimensional quad array for sub-glyphs.
 */
using Evtero.Graphics;
using Evtero.Renderers;

namespace Evtero.Text
{
	public struct RenderGlyphBlockLine
	{
		public Evtero.Graphics.RenderQuad[] RenderGlyphs;
        public Evtero.Graphics.RenderQuad[,] RenderSubGlyphs;
	}
}
