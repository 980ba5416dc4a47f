using System.IO;
using System.Text;
using Evtero;
using Evtero.BitmapFont;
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
    }
}
