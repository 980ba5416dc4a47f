/*
 * Plain property bags that mirror the BMFont XML sections and are filled by the Parse helpers in
 * BmFontProvider. FontFile groups one of each section, and a section left null means its element
 * was absent.
 */
using System.Collections.Generic;
using System.IO;

namespace Evtero.BitmapFont
{
    public class FontFile
    {
        public FontInfo Info { get; set; }
        public FontCommon Common { get; set; }
        public List<FontPage> Pages { get; set; }
        public List<FontChar> Chars { get; set; }
        public List<FontKerning> Kernings { get; set; }
    }

	public class FontCommon
	{
		public int LineHeight { get; set; }
		public int Base { get; set; }
		public int ScaleW { get; set; }
		public int ScaleH { get; set; }
		public int Pages { get; set; }
		public int Packed { get; set; }
		public int AlphaChannel { get; set; }
		public int RedChannel { get; set; }
		public int GreenChannel { get; set; }
		public int BlueChannel { get; set; }
	}
	public class FontPage
	{
		public int Id { get; set; }
		public string File { get; set; }
	}
	/// <summary>
	/// Id, X, Y, Width, Height, the offsets and XAdvance feed a GlyphResource; Page and Channel are
	/// read but not passed on.
	/// </summary>
	public class FontChar
	{
		public int Id { get; set; }
		public int X { get; set; }
		public int Y { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public int XOffset { get; set; }
		public int YOffset { get; set; }
		public int XAdvance { get; set; }
		public int Page { get; set; }
		public int Channel { get; set; }
	}

	/// <summary>
	/// First and Second are glyph ids packed into a kerning key, and Amount becomes that key's
	/// value.
	/// </summary>
	public class FontKerning
	{
		public int First { get; set; }
		public int Second { get; set; }
		public int Amount { get; set; }
	}
}
