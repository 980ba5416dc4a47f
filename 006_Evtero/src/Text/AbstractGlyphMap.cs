/*
 * Base for glyph maps that turn a string into glyph records, plus optional per-layer sub-glyphs,
 * all drawn from one texture. The public GetGlyphs and WarmUp wrappers return early on null or
 * empty text and otherwise pass the call to the abstract Internal methods, so implementations
 * never see an empty string. Subclasses call DoChange to raise Changed.
 */
using System;
using Evtero.Graphics;
using Evtero.Utils;

namespace Evtero.Text
{
    public abstract class AbstractGlyphMap : DisposableResource
    {
        /// <summary>
        /// Zero-layer grid passed as the sub-glyph output when the caller wants no sub-glyphs;
        /// BitmapGlyphMap copies the smaller of the two layer counts, so it copies none.
        /// </summary>
        public static readonly SubGlyph[,] EmptySubGlyphs = new SubGlyph[0, 0];

        public event Action Changed;

        protected abstract void WarmUpInternal(string text);

        protected abstract int GetGlyphsInternal(string text, Glyph[] outGlyphs, SubGlyph[,] outSubGlyphs);

        public abstract Texture2D Texture { get; }

        public abstract int LineHeight { get; }

        public abstract int BaseOffset { get; }

        public abstract int SubLayersCount { get; }

        public abstract int GetKerningValue(int first, int second);

        protected void DoChange()
        {
            if (Changed != null)
                Changed();
        }

        public Glyph[] GetGlyphs(string text)
        {
            // The result may be the shared zero-length array, so callers should not keep writing
            // into it.
            if (string.IsNullOrEmpty(text))
                return GlyphArray.EmptyGlyphArray.Glyphs;

            var glyphs = new Glyph[text.Length];
            GetGlyphsInternal(text, glyphs, EmptySubGlyphs);
            return glyphs;
        }

        public void WarmUp(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            WarmUpInternal(text);
        }

        public int GetGlyphs(string text, Glyph[] outGlyphs)
        {
            if (string.IsNullOrEmpty(text))
                return 0;

            return GetGlyphsInternal(text, outGlyphs, EmptySubGlyphs);
        }

        public int GetGlyphs(string text, Glyph[] outGlyphs, SubGlyph[,] outSubGlyphs)
        {
            if (string.IsNullOrEmpty(text))
                return 0;

            return GetGlyphsInternal(text, outGlyphs, outSubGlyphs);
        }
    }
}
