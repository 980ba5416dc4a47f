/*
 * A glyph map over a TrueType resource that pairs its own font instance with a shared glyph sheet
 * holding the rendered glyphs. The constructor takes a reference on both the resource and the
 * sheet, and Dispose releases them. Changing Bold or Size, or a Changed event from the sheet,
 * calls DoChange. WarmUp renders missing glyphs into the sheet, and GetGlyphs looks them up by
 * character, size and bold.
 */
using System;
using Evtero.Graphics;
using Evtero.TtfFont;
using Evtero.Utils;


namespace Evtero.Text
{
	public class TtfGlyphMap : AbstractGlyphMap
	{
		private readonly ITtfFont _ttfFont;
		private readonly TtfResource _ttfResource;
		private readonly TtfGlyphSheet _glyphSheet;


		public TtfGlyphMap(TtfGlyphSheet glyphSheet, TtfResource ttfResource)
		{
			_ttfResource = ttfResource;
			_ttfResource.AddReference();

			_glyphSheet = glyphSheet;
			_glyphSheet.AddReference();

			_ttfFont = _ttfResource.CreateTtfFont();
			_glyphSheet.Changed += DoChange;
		}


		public bool Bold
		{
			get { return _ttfFont.Bold; }

			set
			{
				// DoChange runs only when the value really changes.
				if (_ttfFont.Bold != value)
				{
					_ttfFont.Bold = value;
					DoChange();
				}
			}
		}


		public int Size
		{
			get { return _ttfFont.Size; }

			set
			{
				if (!_ttfFont.Size.Equals(value))
				{
					_ttfFont.Size = value;
					DoChange();
				}
			}
		}


		public override Texture2D Texture
		{
			get { return _glyphSheet.Texture; }
		}


		public override int LineHeight
		{
			get { return _ttfFont.LineHeight; }
		}


		public override int BaseOffset
		{
			get { return _ttfFont.BaseOffset; }
		}


        /// <summary>
        /// No sub-layers, so GetGlyphsInternal leaves outSubGlyphs untouched.
        /// </summary>
        public override int SubLayersCount
        {
            get { return 0; }
        }


        public override int GetKerningValue(int first, int second)
        {
            return _ttfFont.GetKerningValue(first, second);
        }


		protected override void WarmUpInternal(string text)
		{
			_glyphSheet.WarmUp(text, _ttfFont);
		}


		protected override int GetGlyphsInternal(string text, Glyph[] outGlyphs, SubGlyph[,] outSubGlyphs)
		{
			// Only glyphs already in the sheet are returned; characters not yet warmed up are
			// skipped, so the count can be below the text length.
			return _glyphSheet.GetGlyphs(text, _ttfFont, outGlyphs);
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaches from Changed before releasing the sheet.
				_glyphSheet.Changed -= DoChange;
				_glyphSheet.Release();

				_ttfFont.Dispose();
				_ttfResource.Release();
			}

			base.Dispose(disposing);
		}
	}
}
