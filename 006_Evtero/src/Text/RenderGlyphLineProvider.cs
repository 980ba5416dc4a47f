/*
 * Caches a RenderGlyphLine built from a GlyphLineProvider, reusing its quad buffers across
 * refreshes. Changes in the source provider set the Params flag. The next GetRenderGlyphLine then
 * pulls the current glyph line, sizes the buffers and fills the quads through TextUtils.
 */
using Evtero.Utils;

namespace Evtero.Text
{
    public class RenderGlyphLineProvider : BaseRenderGlyphProvider
    {
        private readonly GlyphLineProvider _glyphLineProvider;

        private RenderGlyphLine _renderGlyphLine;

        public RenderGlyphLineProvider(GlyphLineProvider glyphLineProvider)
        {
            // The quad buffer starts at DefaultLineCapacity, matching GlyphLineProvider's starting
            // glyph buffer.
            _renderGlyphLine.RenderGlyphs = new Graphics.RenderQuad[TextUtils.DefaultLineCapacity];
            _renderGlyphLine.RenderSubGlyphs = new Graphics.RenderQuad[0, 0];
            _glyphLineProvider = glyphLineProvider;
            _glyphLineProvider.Changed += () => { _dirtyFlags |= DirtyFlags.Params; };
        }

        public RenderGlyphLine GetRenderGlyphLine()
        {
            if (_dirtyFlags != DirtyFlags.None)
            {
                var glyphLine = _glyphLineProvider.GetGlyphLine();

                // Grows to the source buffer's length rather than its Count and never shrinks, so
                // the clipped glyph count always fits.
                if (glyphLine.Glyphs.Length > _renderGlyphLine.RenderGlyphs.Length)
                    _renderGlyphLine.RenderGlyphs = new Graphics.RenderQuad[glyphLine.Glyphs.Length];

                // Rebuilt when the layer count or the glyph quad buffer width differs. Its width follows the current glyph quad
                // buffer, not the glyph line.
                if (glyphLine.SubGlyphs.GetLength(0) != _renderGlyphLine.RenderSubGlyphs.GetLength(0)
                    || _renderGlyphLine.RenderSubGlyphs.GetLength(1) != _renderGlyphLine.RenderGlyphs.Length)
                    _renderGlyphLine.RenderSubGlyphs = new Graphics.RenderQuad[glyphLine.SubGlyphs.GetLength(0), _renderGlyphLine.RenderGlyphs.Length];

                // The texture is null when the source has no glyph map.
                TextUtils.GlyphLineToRenderGlyphLine(_glyphLineProvider.GlyphMap != null ? _glyphLineProvider.GlyphMap.Texture : null, ref glyphLine, ref _parameters, ref _renderGlyphLine);

                _dirtyFlags = DirtyFlags.None;
            }

            return _renderGlyphLine;
        }
    }
}
