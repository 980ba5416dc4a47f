/*
 * Reads fonts stored in a binary layout marked by an eight-byte BINFFONT header. IsCompatible
 * checks that header. GetFontResource reads the file front to back with a little-endian
 * BinaryReader, and disposing that reader at the end also closes the stream.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace Evtero.BitmapFont
{
	public static class BmFontBinaryProvider
	{
		private const int IdLength = 8;

		private static readonly byte[] BinIdentifier = {
			(byte) 'B', (byte) 'I', (byte) 'N', (byte) 'F', (byte) 'F', (byte) 'O', (byte) 'N', (byte) 'T'
		};

		public static bool IsCompatible(Stream st)
		{
			bool b = true;
			byte[] name = new byte[IdLength];
			// Reading advances the stream; a short read leaves zeros that fail the comparison.
			st.Read(name, 0, IdLength);
			for (int i = 0; i < IdLength; i++)
			{
				b = b && (name[i] == BinIdentifier[i]);
			}

			return b;
		}

		public static BitmapFontResource GetFontResource(Stream st)
		{
			using (var br = new BinaryReader(st, Encoding.UTF8))
			{
				// The header is skipped rather than checked, so the stream must be back at its
				// start, for example rewound after IsCompatible.
				br.ReadBytes(IdLength);
				br.Read(new byte[5], 0, 5);

				// A 16-bit length prefixes the font name, which is read but not kept.
				int size = br.ReadInt16();
				byte[] name = new byte[size];
				br.Read(name, 0, size);

				int lineHeight = br.ReadInt16();
				int baseLine = br.ReadInt16();
				// page holds the byte length of the UTF-8 page name that becomes TextureName.
				int page = br.ReadInt16();
				byte[] pagename = new byte[page];
				br.Read(pagename, 0, page);
				string pname = Encoding.UTF8.GetString(pagename, 0, pagename.Length);
				int charsCount = br.ReadInt32();

				GlyphResource[] glyphs = new GlyphResource[charsCount];
				for (int i = 0; i < charsCount; i++)
				{
					int id = br.ReadInt32();
					Rectangle sourceRect = new Rectangle(br.ReadInt32(), br.ReadInt32(), br.ReadInt32(), br.ReadInt32());
					Point offset = new Point(br.ReadInt32(), br.ReadInt32());
					int xadvance = br.ReadInt32();
					GlyphResource gr = new GlyphResource {Id = id, SourceRectangle = sourceRect, Offset = offset, XAdvance = xadvance};
					glyphs[i] = gr;
				}
				
				Dictionary<uint, int> kernings = new Dictionary<uint, int>();
				int kerningsCount = br.ReadInt32();
				for (int i = 0; i < kerningsCount; i++)
				{
					// Operands are read left to right: first, second, then amount. For example, 65
					// and 86 give the key 4259926. A repeated pair makes Add throw.
					kernings.Add((uint) (br.ReadInt32() << 16 | br.ReadInt32()), br.ReadInt32());
				}

				BitmapFontResource resource = new BitmapFontResource(pname, glyphs, new SubGlyphResource[0, 0], kernings, baseLine, lineHeight);
				return resource;
			}

		}
	}
}
