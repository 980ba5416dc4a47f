using System.IO;
using System.Text;
using Evtero;
using Evtero.BitmapFont;
using Evtero.Media;
using Xunit;

namespace Game.Tests.Evtero
{
    public class BitmapFontTests
    {
        [Fact]
        public void BinaryFontGivesGlyphsKerningsAndPage()
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write(Encoding.ASCII.GetBytes("BINFFONT"));
            w.Write(new byte[5]);
            w.Write((short)5);
            w.Write(Encoding.ASCII.GetBytes("Arial"));
            w.Write((short)32);
            w.Write((short)26);
            w.Write((short)8);
            w.Write(Encoding.ASCII.GetBytes("font.png"));
            w.Write(2);
            foreach (var glyph in new[] { new[] { 65, 1, 2, 10, 20, 0, 3, 11 }, new[] { 86, 12, 2, 9, 20, -1, 3, 10 } })
                foreach (var value in glyph)
                    w.Write(value);
            w.Write(1);
            w.Write(65);
            w.Write(86);
            w.Write(-2);
            stream.Position = 0;

            Assert.True(BmFontBinaryProvider.IsCompatible(stream));
            stream.Position = 0;
            var font = BmFontBinaryProvider.GetFontResource(stream);

            Assert.Equal("font.png", font.TextureName);
            Assert.Equal(32, font.LineHeight);
            Assert.Equal(26, font.BaseLine);
            Assert.Equal(2, font.Glyphs.Length);
            Assert.Equal(86, font.Glyphs[1].Id);
            Assert.Equal(new Rectangle(12, 2, 9, 20), font.Glyphs[1].SourceRectangle);
            Assert.Equal(new Point(-1, 3), font.Glyphs[1].Offset);
            Assert.Equal(-2, font.Kernings[(65u << 16) | 86u]);
        }

        [Fact]
        public void XmlFontGivesGlyphsKerningsAndPage()
        {
            const string xml = "<?xml version=\"1.0\"?>\n<!-- Arial -->\n<font>\n  <info face=\"Arial\" size=\"32\"/>\n" +
                "  <common lineHeight=\"32\" base=\"26\" pages=\"1\"/>\n  <pages><page id=\"0\" file=\"font.png\"/></pages>\n" +
                "  <chars count=\"2\">\n    <char id=\"65\" x=\"1\" y=\"2\" width=\"10\" height=\"20\" xoffset=\"0\" yoffset=\"3\" xadvance=\"11\"/>\n" +
                "    <char id='86' x='12' y='2' width='9' height='20' xoffset='-1' yoffset='3' xadvance='10'/>\n  </chars>\n" +
                "  <kernings count=\"1\"><kerning first=\"65\" second=\"86\" amount=\"-2\"/></kernings>\n</font>\n";

            var font = new DefaultFontProvider().GetBitmapFontResource(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

            Assert.Equal("font.png", font.TextureName);
            Assert.Equal(32, font.LineHeight);
            Assert.Equal(26, font.BaseLine);
            Assert.Equal(new[] { 65, 86 }, new[] { font.Glyphs[0].Id, font.Glyphs[1].Id });
            Assert.Equal(new Rectangle(12, 2, 9, 20), font.Glyphs[1].SourceRectangle);
            Assert.Equal(new Point(-1, 3), font.Glyphs[1].Offset);
            Assert.Equal(-2, font.Kernings[(65u << 16) | 86u]);
        }
    }
}
