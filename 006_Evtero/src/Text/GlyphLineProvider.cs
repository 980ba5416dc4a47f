/*
 * Builds and caches one unwrapped GlyphLine for the text, reusing its buffers between refreshes. A
 * glyph change refills the glyph array through the glyph map, and any change re-measures the line.
 * The returned struct shares the provider's arrays, which the next refresh overwrites.
 */
using Evtero.Utils;

namespace Evtero.Text
{
    public class GlyphLineProvider : BaseGlyphProvider
    {
        private GlyphArray _glyphs;
        private GlyphLine _glyphLine;

        public GlyphLineProvider()
        {
            // Starts with room for DefaultLineCapacity glyphs and no sub-glyph layers; the first
            // refresh resizes as needed.
            _glyphs.Glyphs = new Glyph[TextUtils.DefaultLineCapacity];
            _glyphs.SubGlyphs = new SubGlyph[0, 0];
            _glyphLine.Glyphs = new GlyphCharacter[_glyphs.Glyphs.Length];
            _glyphLine.SubGlyphs = new SubGlyph[0, 0];
        }

        public GlyphLine GetGlyphLine()
        {
            if (_dirtyFlags != DirtyFlags.None)
            {
                if ((_dirtyFlags & DirtyFlags.Glyphs) != 0)
                {
                    // The glyph buffers only grow, and then to twice the needed length: a 10-slot
                    // buffer and 12 characters give 24 slots.
                    if (_glyphs.Glyphs.Length < _text.SafeLength())
                    {
                        _glyphs.Glyphs = new Glyph[_text.SafeLength() * 2];
                        _glyphLine.Glyphs = new GlyphCharacter[_glyphs.Glyphs.Length];
                    }

                    var subLayersCount = _glyphMap != null ? _glyphMap.SubLayersCount : 0;
                    // The sub-glyph buffers are rebuilt whenever the map's layer count or the glyph
                    // buffer width differs, including when a new map is set.
                    if (_glyphs.SubGlyphs.GetLength(0) != subLayersCount || _glyphs.SubGlyphs.GetLength(1) != _glyphs.Glyphs.Length)
                    {
                        _glyphs.SubGlyphs = new SubGlyph[subLayersCount, _glyphs.Glyphs.Length];
                        _glyphLine.SubGlyphs = new SubGlyph[subLayersCount, _glyphs.Glyphs.Length];
                    }

                    TextUtils.StringToGlyphArray(_text, _glyphMap, ref _glyphs);
                }

                // Also runs on parameter-only changes, re-measuring the glyphs already looked up.
                TextUtils.GlyphsToGlyphLine(_glyphMap, ref _glyphs, ref _parameters, ref _glyphLine);

                _dirtyFlags = DirtyFlags.None;
            }

            return _glyphLine;
        }
    }

}
