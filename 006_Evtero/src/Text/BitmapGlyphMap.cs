/*
 * Glyph map backed by prebuilt tables over one texture: a character-to-index dictionary, a glyph
 * array, a [layer, glyph] sub-glyph grid and an optional kerning table. Lookup walks the string,
 * skips characters with no entry, and copies each matched glyph into the caller's buffers, along
 * with its sub-glyphs up to the requested layer count. The texture gains a reference in the
 * constructor and loses it in Dispose.
 */
using System.Collections.Generic;
using Evtero.Graphics;
using Evtero.Utils;

namespace Evtero.Text
{
    public class BitmapGlyphMap : AbstractGlyphMap
    {
        private readonly int _lineHeight;
        private readonly int _baseOffset;
        private readonly Texture2D _texture;
        /// <summary>
        /// Maps a character code to the column shared by _glyphs and by the second dimension of
        /// _subGlyphs.
        /// </summary>
        private readonly Dictionary<int, int> _glyphIndices;
        private readonly Glyph[] _glyphs;
        private readonly SubGlyph[,] _subGlyphs;
        /// <summary>
        /// Keyed by the first glyph id shifted into the upper 16 bits and OR-ed with the second id;
        /// may be null.
        /// </summary>
        private readonly Dictionary<uint, int> _kernings;

        public BitmapGlyphMap(Texture2D texture, Dictionary<int, int> glyphIndices, Glyph[] glyphs, SubGlyph[,] subGlyphs, Dictionary<uint, int> kernings, int baseOffset, int lineHeight)
        {
            _texture = texture;
            _texture.AddReference();
            _glyphIndices = glyphIndices;
            _glyphs = glyphs;
            _subGlyphs = subGlyphs;
            _kernings = kernings;
            _lineHeight = lineHeight;
            _baseOffset = baseOffset;
        }

        /// <summary>
        /// Nothing to prepare: every glyph is already in the arrays given to the constructor.
        /// </summary>
        protected override void WarmUpInternal(string text)
        {
        }

        protected override int GetGlyphsInternal(string text, Glyph[] outGlyphs, SubGlyph[,] outSubGlyphs)
        {
            int idx = 0;
            // Copies only the layers both sides have: a caller asking for 3 layers from a 2-layer
            // map gets 2, and EmptySubGlyphs gives 0, which takes the cheaper branch below.
            var inLayersCount = outSubGlyphs.GetLength(0);
            var outLayersCount = _subGlyphs.GetLength(0);
            var layersCount = inLayersCount > outLayersCount ? outLayersCount : inLayersCount;
            if (layersCount > 0)
            {
                // Unmapped characters are skipped, so the output is packed and idx counts glyphs
                // written, not characters read; for "aXb" with no X entry it returns 2. Each
                // filled glyph slot needs a matching column in outSubGlyphs.
                for (var i = 0; i < text.Length && idx < outGlyphs.Length; i++)
                {
                    var glyph = text[i];
                    int glyphIdx;
                    if (_glyphIndices.TryGetValue(glyph, out glyphIdx))
                    {
                        outGlyphs[idx] = _glyphs[glyphIdx];
                        for (var layerIdx = 0; layerIdx < layersCount; layerIdx++)
                        {
                            outSubGlyphs[layerIdx, idx] = _subGlyphs[layerIdx, glyphIdx];
                        }
                        idx++;
                    }
                }
            }
            else
            {
                for (var i = 0; i < text.Length && idx < outGlyphs.Length; i++)
                {
                    var glyph = text[i];
                    int glyphIdx;
                    if (_glyphIndices.TryGetValue(glyph, out glyphIdx))
                    {
                        outGlyphs[idx++] = _glyphs[glyphIdx];
                    }
                }
            }
            return idx;
        }

        public override Texture2D Texture
        {
            get { return _texture; }
        }

        public override int LineHeight
        {
            get { return _lineHeight; }
        }

        public override int BaseOffset
        {
            get { return _baseOffset; }
        }

        public override int SubLayersCount
        {
            get { return _subGlyphs.GetLength(0); }
        }

        public IReadOnlyList<Glyph> Glyphs
        {
            get { return _glyphs; }
        }

        /// <summary>
        /// Returns 0 when there is no table or no entry for the pair. Example: first 65 and second
        /// 86 give the key 65 &lt;&lt; 16 | 86 = 4259926.
        /// </summary>
        public override int GetKerningValue(int first, int second)
        {
            int value = 0;
            if (_kernings != null)
                _kernings.TryGetValue((uint)(first << 16 | second), out value);
            return value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _texture.Release();
            }
            base.Dispose(disposing);
        }
    }
}
