/*
 * Wraps one FreeType face loaded from a memory buffer and answers size, metric, kerning and
 * rendering requests for it. Setting Size reconfigures the face and recomputes the cached metrics,
 * so metric reads reflect the last size set, while Bold switches rendering to an outlined variant
 * and scales LineHeight. RenderGlyphBatch has native code pack glyphs into one bitmap, and that
 * bitmap is released by passing the batch to FreeGlyphBatch. The shared FreeTypeHandle gets a
 * reference for the font's lifetime, released on dispose or on failed construction.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Internal.NativeBindings;
using Evtero.Internal.NativeBindings.FreeType;
using Evtero.Utils;

namespace Evtero.TtfFont
{
    public sealed class FreeTypeFont : Disposable, ITtfFont
    {
        /// <summary>
        /// Static and writable; the constructor reads it once, so a change affects only fonts
        /// created afterwards.
        /// </summary>
        public static int DefaultFontSize = 16;

        private readonly IntPtr _pFace;
        private FreeTypeHandle _freeTypeLib;
        /// <summary>
        /// Managed copy of the native face record; its size pointer is read again each time Size is
        /// set.
        /// </summary>
        private FaceRec _face;
        /// <summary>
        /// Metrics of the active size in 26.6 fixed point (1/64 pixel), refreshed by the Size
        /// setter.
        /// </summary>
        private SizeRec _ftSize;
        private OutlineType _outline;
        private int _size;
        private bool _isBold;
        /// <summary>
        /// Distance in pixels from the top of a line to the baseline, computed in the Size setter.
        /// </summary>
        private int _baseOffset;
        /// <summary>
        /// Multiplier for LineHeight: 1 normally, 1.5 when Bold.
        /// </summary>
        private float _outlineThickness = 1.0f;

        public FreeTypeFont(FreeTypeHandle freeTypeLib, IntPtr fontData, int fontDataLen)
        {
            _freeTypeLib = freeTypeLib;
            _freeTypeLib.AddReference();

            // Face index 0 selects the first face in the data; FreeType reads from fontData
            // without copying it, so the buffer must stay allocated until this font is disposed.
            var error = FT.FT_New_Memory_Face(freeTypeLib.Handle, fontData, fontDataLen, 0, out _pFace);
            if (error != 0 || _pFace == IntPtr.Zero)
            {
                // Balances the AddReference above before throwing, since Dispose is not reached
                // for a failed construction.
                _freeTypeLib.Release();
                _freeTypeLib = null;
                throw new ArgumentException("The font data could not be opened as a FreeType face.", "fontData");
            }
            // Marshal.PtrToStructure copies the record, so later reads go through the pointers it
            // holds, such as size.
            _face = (FaceRec)Marshal.PtrToStructure(_pFace, typeof(FaceRec));
            // Must follow face creation, because the setter calls into FreeType with _pFace.
            Size = DefaultFontSize;
        }

        public int Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
                // Height is given in 26.6 points (16 << 6 = 1024); width 0 means the same as the
                // height, horizontal resolution 0 takes the vertical 72 dpi, and at 72 dpi points
                // equal pixels.
                FT.FT_Set_Char_Size(_pFace, 0, _size << 6, 0, 72);
                _ftSize = (SizeRec)Marshal.PtrToStructure(_face.size, typeof(SizeRec));

                // FreeType descenders are negative, so ascender - descender is the glyph extent
                // and extraHeight is the line gap; e.g. height 1280, ascender 960, descender -256
                // give a gap of 64 and a base offset of (960 + 64) >> 6 = 16 pixels.
                var extraHeight = (int)_ftSize.metrics.height - ((int)_ftSize.metrics.ascender - (int)_ftSize.metrics.descender);
                _baseOffset = ((int)_ftSize.metrics.ascender + extraHeight) >> 6;
            }
        }

        public int LineHeight
        {
            get
            {
                // Whole pixels of the line height times the outline factor, truncated; e.g. 20
                // pixels with Bold gives 30.
                return (int)(((int)_ftSize.metrics.height >> 6) * _outlineThickness);
            }
        }

        public int BaseOffset
        {
            get { return _baseOffset; }
        }

        public int GetKerningValue(int first, int second)
        {
            // Character codes are first mapped to glyph indices; FreeType returns index 0 for a
            // code the face does not contain.
            var first_index = FT.FT_Get_Char_Index(_pFace, (uint)first);
            var second_index = FT.FT_Get_Char_Index(_pFace, (uint)second);

            Vector kerning = new Vector();
            FT.FT_Get_Kerning(_pFace, first_index, second_index, Kerning_Mode.KERNING_DEFAULT, out kerning);
            // Kerning arrives in 26.6 units, and the arithmetic shift floors to whole pixels, so
            // -96 becomes -2.
            return kerning.x >> 6;
        }

        public bool ContainsGlyphs(SetArray<uint> charSet)
        {
            // The check runs natively over the set's backing array and its length.
            return FT.FT_EX_ContainsGlyphs(_pFace, charSet.Array, charSet.Array.Length);
        }

        public bool Bold
        {
            get
            {
                return _isBold;
            }
            set
            {
                _isBold = value;
                if (_isBold)
                {
                    // Bold is drawn as an outward outline, and the same 1.5 factor is passed to
                    // the renderer as thickness and scales LineHeight.
                    _outline = OutlineType.Outside;
                    _outlineThickness = 1.5f;
                }
                else
                {
                    _outline = OutlineType.None;
                    _outlineThickness = 1.0f;
                }
            }
        }

        /// <summary>
        /// Rebuilds the native batch struct from the stored description so the native side can
        /// release the bitmap buffer; the batch's bitmap must not be used afterwards.
        /// </summary>
        public void FreeGlyphBatch(GlyphBatch glyphBatch)
        {
            var render_batch = default(FT_EX_GlyphBatch);
            var desc = glyphBatch.BitmapDescription;
            render_batch.Width = desc.Width;
            render_batch.Rows = desc.Rows;
            render_batch.Pitch = desc.Pitch;
            render_batch.Buffer = desc.Buffer;

            FT.FT_EX_Done_GlyphBatch(ref render_batch);
        }

        public unsafe GlyphBatch RenderGlyphBatch(uint[] chars, Size maxFreeSize)
        {
            var render_batch = default(FT_EX_GlyphBatch);
            var glyph_desc_buffer = new FT_EX_GlyphDescription[chars.Length];
            // Pins the description array so native code can fill one entry per char; chars must be
            // non-empty, because the address of its first element is taken.
            fixed (FT_EX_GlyphDescription* pBuffer = &glyph_desc_buffer[0])
            {
                // Both paths fill render_batch and the descriptions; the outline path also needs
                // the library handle, the outline kind as an int and the thickness.
                if (_outline == OutlineType.None)
                {
                    // load default glyph
                    FT.FT_EX_Get_GlyphBatch(_pFace, chars, ref render_batch, new IntPtr(pBuffer), chars.Length, maxFreeSize.Width, maxFreeSize.Height);
                }
                else
                {
                    // load glyph with outline (bold)
                    FT.FT_EX_Get_GlyphBatch_With_Outline(_freeTypeLib.Handle, _pFace, chars, ref render_batch, new IntPtr(pBuffer), chars.Length, maxFreeSize.Width, maxFreeSize.Height, (int)_outline, _outlineThickness);
                }
            }

            // The buffer reference is carried over unchanged, and FreeGlyphBatch later hands this
            // same reference back for release.
            var batch = new GlyphBitmapDescription()
            {
                Width = render_batch.Width,
                Rows = render_batch.Rows,
                Pitch = render_batch.Pitch,
                Buffer = render_batch.Buffer
            };

            // Native descriptions are copied field by field into managed values, in the same order
            // as chars.
            var desc_buffer = new GlyphDescription[glyph_desc_buffer.Length];

            for (int i = 0; i < desc_buffer.Length; ++i)
            {
                var glyph_desc = glyph_desc_buffer[i];
                desc_buffer[i] = new GlyphDescription()
                {
                    CharIndex = glyph_desc.CharIndex,
                    GlyphOffsetX = glyph_desc.GlyphOffsetX,
                    GlyphOffsetY = glyph_desc.GlyphOffsetY,
                    GlyphSizeWidth = glyph_desc.GlyphSizeWidth,
                    GlyphSizeHeight = glyph_desc.GlyphSizeHeight,
                    GlyphDimensionWidth = glyph_desc.GlyphDimensionWidth,
                    GlyphDimensionHeight = glyph_desc.GlyphDimensionHeight,
                    OffsetInBitmapX = glyph_desc.OffsetInBitmapX,
                    OffsetInBitmapY = glyph_desc.OffsetInBitmapY
                };
            }

            return new GlyphBatch(batch, desc_buffer);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The face is freed before the library reference is released, since a FreeType
                // face belongs to the library instance that created it.
                FT.FT_Done_Face(_pFace);
                _freeTypeLib.Release();
                _freeTypeLib = null;
            }
        }
    }
}
