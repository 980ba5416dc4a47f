/*
 * Reads fonts from BMFont-style XML. LoadFont turns each top-level section into a part of a
 * FontFile and leaves that part null when its element is absent. GetFontResource then copies the
 * chars, kernings, first page file and common metrics into a BitmapFontResource. Each private
 * Parse helper maps one element's attributes onto the plain classes in CompatibilitySupport.
 */
using System.Collections.Generic;
using System.IO;
using Evtero.Xml;

namespace Evtero.BitmapFont
{
    public static class BmFontProvider
	{
		/// <summary>
		/// Any failure while loading, malformed XML included, is reported as false instead of being
		/// thrown.
		/// </summary>
		public static bool IsCompatible(Stream st)
		{
			try
			{
				using (var xml = Evtero.Xml.Xml.Load(st))
				{
					return xml.Root.Name == "font";
				}
			}
			catch
			{
				return false;
			}
		}

		public static BitmapFontResource GetFontResource(Stream st)
		{
			

			FontFile f = LoadFont(st);

			// A file without a chars element yields null; an empty chars element still produces a
			// font with no glyphs.
			if (f.Chars != null)
			{
				// Only the first page's file is used, so each char's Page value is ignored; a file
				// that has chars but no page or no common element throws here.
				string texture = f.Pages[0].File;
				int lineHeight = f.Common.LineHeight;
				int baseLine = f.Common.Base;

				GlyphResource[] glyphs = new GlyphResource[f.Chars.Count];
				for (int i = 0; i < f.Chars.Count; i++)
				{
					FontChar t = f.Chars[i];
					// X, Y, Width and Height form the glyph's source rectangle, and XOffset and
					// YOffset become its draw offset.
					GlyphResource gr = new GlyphResource {Id = t.Id, SourceRectangle = new Rectangle(t.X, t.Y, t.Width, t.Height), Offset = new Point(t.XOffset, t.YOffset), XAdvance = t.XAdvance};
					glyphs[i] = gr;
				}

				Dictionary<uint, int> kernings = new Dictionary<uint, int>();
				// Kernings are optional; a missing section leaves the dictionary empty.
				if (f.Kernings != null)
				{
					for (int i = 0; i < f.Kernings.Count; i++)
					{
						FontKerning t = f.Kernings[i];
						// Uses the same packing as the binary reader, e.g. first 65 and second 86
						// give 65 << 16 | 86 = 4259926; a duplicated pair makes Add throw.
						kernings.Add((uint) (t.First << 16 | t.Second), t.Amount);
					}
				}

				
				BitmapFontResource resource = new BitmapFontResource(texture, glyphs, new SubGlyphResource[0,0], kernings, baseLine, lineHeight);
				return resource;
			}
			else
			{
				return null;
			}
		}

		#region Private Helpers

		/// <summary>
		/// Parses the whole document once; the xml wrapper is disposed after every section has been
		/// copied out.
		/// </summary>
		private static FontFile LoadFont(Stream st)
		{
			using (var xml = Evtero.Xml.Xml.Load(st))
			{
				var font = new FontFile();
				font.Info = ParseInfo(xml.Root.Element("info"));
				font.Common = ParseCommon(xml.Root.Element("common"));
				font.Pages = ParsePages(xml.Root.Element("pages"));
				font.Kernings = ParseKernings(xml.Root.Element("kernings"));
				font.Chars = ParseChars(xml.Root.Element("chars"));
				return font;
			}
		}

		/// <summary>
		/// Returns null when the element is missing; otherwise returns one FontChar for each char
		/// child.
		/// </summary>
		private static List<FontChar> ParseChars(Evtero.Xml.XmlNode element)
		{
		    if (element == null)
				return null;

			var result = new List<FontChar>();

			foreach (var charElement in element.Elements("char"))
			{
				var fontChar = new FontChar();

				fontChar.X = charElement.ReadAttributeAsInt32("x");
				fontChar.Y = charElement.ReadAttributeAsInt32("y");
				fontChar.XOffset = charElement.ReadAttributeAsInt32("xoffset");
				fontChar.YOffset = charElement.ReadAttributeAsInt32("yoffset");
				fontChar.Width = charElement.ReadAttributeAsInt32("width");
				fontChar.Height = charElement.ReadAttributeAsInt32("height");
				fontChar.XAdvance = charElement.ReadAttributeAsInt32("xadvance");
				fontChar.Page = charElement.ReadAttributeAsInt32("page");
				fontChar.Channel = charElement.ReadAttributeAsInt32("chnl");
				fontChar.Id = charElement.ReadAttributeAsInt32("id");
				
				result.Add(fontChar);
			}

			return result;
		}

		/// <summary>
		/// Reads the first, second and amount attributes of each kerning child; returns null when
		/// the section is absent.
		/// </summary>
		private static List<FontKerning> ParseKernings(Evtero.Xml.XmlNode element)
		{
		    if (element == null)
				return null;

			var result = new List<FontKerning>();

			foreach (var kerningElement in element.Elements("kerning"))
			{
				var fontKerning = new FontKerning();
				fontKerning.First = kerningElement.ReadAttributeAsInt32("first");
				fontKerning.Second = kerningElement.ReadAttributeAsInt32("second");
				fontKerning.Amount = kerningElement.ReadAttributeAsInt32("amount");
				result.Add(fontKerning);
			}

			return result;
		}

		/// <summary>
		/// Each page child gives an Id and a texture File name; GetFontResource later uses only
		/// index 0.
		/// </summary>
		private static List<FontPage> ParsePages(Evtero.Xml.XmlNode element)
		{
		    if (element == null)
				return null;

			var result = new List<FontPage>();

			foreach (var pageElement in element.Elements("page"))
			{
				var page = new FontPage();
				page.Id = pageElement.ReadAttributeAsInt32("id");
				page.File = pageElement.ReadAttributeAsString("file");
				result.Add(page);
			}

			return result;
		}

		/// <summary>
		/// Maps the common element; only LineHeight and Base reach the font resource.
		/// </summary>
		private static FontCommon ParseCommon(Evtero.Xml.XmlNode elt)
		{
		    if (elt == null)
				return null;

			var result = new FontCommon();
			result.LineHeight = elt.ReadAttributeAsInt32("lineHeight");
			result.Base = elt.ReadAttributeAsInt32("base");
			result.ScaleW = elt.ReadAttributeAsInt32("scaleW");
			result.ScaleH = elt.ReadAttributeAsInt32("scaleH");
			result.Pages = elt.ReadAttributeAsInt32("pages");
			result.Packed = elt.ReadAttributeAsInt32("packed");
			result.AlphaChannel = elt.ReadAttributeAsInt32("alphaChnl");
			result.RedChannel = elt.ReadAttributeAsInt32("redChnl");
			result.GreenChannel = elt.ReadAttributeAsInt32("greenChnl");
			result.BlueChannel = elt.ReadAttributeAsInt32("blueChnl");
			return result;
		}

		/// <summary>
		/// Maps the info element; Padding and Spacing are kept as raw strings rather than split
		/// into numbers.
		/// </summary>
		private static FontInfo ParseInfo(Evtero.Xml.XmlNode elt)
		{
		    if (elt == null)
				return null;

			var result = new FontInfo();
			result.Face = elt.ReadAttributeAsString("face");
			result.Size = elt.ReadAttributeAsInt32("size");
			result.Bold = elt.ReadAttributeAsInt32("bold");
			result.Italic = elt.ReadAttributeAsInt32("italic");
			result.CharSet = elt.ReadAttributeAsString("charset");
			result.Unicode = elt.ReadAttributeAsInt32("unicode");
			result.StretchHeight = elt.ReadAttributeAsInt32("stretchH");
			result.Smooth = elt.ReadAttributeAsInt32("smooth");
			result.SuperSampling = elt.ReadAttributeAsInt32("aa");
			result.Padding = elt.ReadAttributeAsString("padding");
			result.Spacing = elt.ReadAttributeAsString("spacing");
			result.OutLine = elt.ReadAttributeAsInt32("outline");
			return result;
		}
		#endregion
	}
}
