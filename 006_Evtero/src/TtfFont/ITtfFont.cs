/*
 * Disposable font with settable size and bold. It reports line height, base offset and kerning,
 * and renders character sets into glyph batches, which FreeGlyphBatch takes back.
 */
using System;

namespace Evtero.TtfFont
{
    public interface ITtfFont : IDisposable
    {
        int Size { get; set; }
        int LineHeight { get; }
        int BaseOffset { get; }
        bool Bold { get; set; }

		int GetKerningValue(int first, int second);
        GlyphBatch RenderGlyphBatch(uint[] charSet, Size maxFreeSize);
        void FreeGlyphBatch(GlyphBatch glyphBatch);
    }
}
