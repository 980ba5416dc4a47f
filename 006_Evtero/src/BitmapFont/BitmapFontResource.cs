/*
 * Holds a loaded bitmap font: texture name, glyphs, kernings keyed by (first << 16 | second) as
 * both providers pack them, baseline and line height.
 */
using System.Collections.Generic;
using Evtero.Utils;

namespace Evtero.BitmapFont
{
	public class BitmapFontResource
	{
		/// <summary>
		/// Unlike the other fields, TextureName stays writable after construction.
		/// </summary>
		public string TextureName;

		public readonly GlyphResource[] Glyphs;
		public readonly SubGlyphResource[,] SubGlyphs;
		public readonly Dictionary<uint, int> Kernings;

		public readonly int BaseLine;
		public readonly int LineHeight;

		public BitmapFontResource(string textureName, GlyphResource[] glyphs, SubGlyphResource[,] subGlyphs, Dictionary<uint, int> kernings, int baseLine, int lineHeight)
		{
			TextureName = textureName;
			Glyphs = glyphs;
			SubGlyphs = subGlyphs;
			Kernings = kernings;
			BaseLine = baseLine;
			LineHeight = lineHeight;
		}
	}
}
