using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Evtero;
using Evtero.Content;
using Evtero.Json;
using Evtero.Platform;
using Evtero.Platform.Null;
using Evtero.Resource.Scene.V2;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Builders.V2;
using Evtero.Text;
using Evtero.TtfFont;
using Xunit;

namespace Game.Tests.Evtero
{
    /// <summary>
    /// The font is a cut of DejaVu Sans (assets/LICENSE); at 16 px its baseline is 15 px below the line's top.
    /// </summary>
    public class TtfTextTests
    {
        private static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Evtero");

        private static (int, int, int, int, int) Metrics(Glyph g)
        {
            return (g.SourceWidth, g.SourceHeight, g.Width, g.Offset.X, g.Offset.Y);
        }

        [Fact]
        public void TtfLabelRendersItsGlyphsIntoTheSheetOverFramesAndBoldStrokesThem()
        {
            const string scene = @"{ ""root"": { ""type"": ""ttf"",
                ""properties"": { ""FontName"": ""DejaVuSans.ttf"", ""FontSize"": 16, ""Text"": ""Hello World"" } } }";
            var dict = (Dictionary<string, object>)new JsonReader().Read(new MemoryStream(Encoding.UTF8.GetBytes(scene)));
            var resource = new JsonSceneProvider().GetSceneResource(dict);

            using (var platform = new NullPlatform(new PlatformOptions(), Root, new DisplayMode(800, 600, ScreenOrientation.LandscapeSensor, 8)))
            using (var game = new NullPlatformTests.TestGame(platform))
            using (var content = new ContentManager(game))
            {
                // Too small for the text: the batch comes back empty until the sheet has grown.
                content.Load<TtfGlyphMapSource>("DejaVuSans.ttf").TextureSize = new Size(32, 32);
                var label = new SceneBuilder(game, content).BuildSceneObject<TtfTextSceneObject>("root", resource);
                var counter = new NullPlatformTests.CountingComponent(game) { StopAfter = 10 };
                game.AddComponent(label);
                game.AddComponent(counter);

                game.Run();

                Assert.Equal(10, counter.Updates);
                var map = label.NormalTextLineRenderer.GlyphMap;
                Assert.Equal((32, 64), (map.Texture.Width, map.Texture.Height));
                // Bitmap width and rows, advance, and the bitmap's place from the pen at the line's top.
                Assert.Equal(new[] { (10, 12, 12, 1, 3), (9, 9, 10, 0, 6), (16, 12, 16, 0, 3), (0, 0, 5, 0, 15) },
                    Array.ConvertAll(map.GetGlyphs("HeW "), Metrics));
                Assert.Equal(92, label.NormalTextLineRenderer.TextBounds.Width);

                // Bold strokes the outline 1.5 px outward: a larger bitmap with the same advance.
                label.Bold = true;
                for (var frame = 0; frame < 3; frame++)
                    platform.GameView.RunOneFrame();
                var bold = Metrics(map.GetGlyphs("H")[0]);
                Assert.Equal((12, 16, 12), (bold.Item1, bold.Item2, bold.Item3));
            }
        }

        [Fact]
        public void BatchHoldsTheGlyphsWithinItsSizeInRows()
        {
            using (var stream = File.OpenRead(Path.Combine(Root, "assets", "DejaVuSans.ttf")))
            using (var resource = FreeTypeResource.FromStream(stream))
            using (var font = (FreeTypeFont)resource.CreateTtfFont())
            {
                var chars = new uint[] { 'H', 'l' };
                var batch = font.RenderGlyphBatch(chars, new Size(64, 64));
                var bitmap = batch.BitmapDescription;
                var pixels = new byte[bitmap.Pitch * bitmap.Rows];
                Marshal.Copy(bitmap.Buffer, pixels, 0, pixels.Length);
                font.FreeGlyphBatch(batch);
                GlyphDescription h = batch.Glyphs[0], l = batch.Glyphs[1];

                Assert.Equal(('H', 'l'), ((char)h.CharIndex, (char)l.CharIndex));
                Assert.Equal((14, 13, 14), (bitmap.Width, bitmap.Rows, bitmap.Pitch));
                Assert.Equal((0, 0, 11, 0), (h.OffsetInBitmapX, h.OffsetInBitmapY, l.OffsetInBitmapX, l.OffsetInBitmapY));
                // The H's left stem covers its whole height; the column between the glyphs stays empty.
                for (var row = 0; row < h.GlyphSizeHeight; row++)
                {
                    Assert.NotEqual(0, pixels[row * bitmap.Pitch]);
                    Assert.Equal(0, pixels[row * bitmap.Pitch + h.GlyphSizeWidth]);
                }

                // Too narrow for both in one row, the second starts a row below.
                batch = font.RenderGlyphBatch(chars, new Size(12, 64));
                Assert.Equal((0, 13, 26), (batch.Glyphs[1].OffsetInBitmapX, batch.Glyphs[1].OffsetInBitmapY, batch.BitmapDescription.Rows));
                font.FreeGlyphBatch(batch);
            }
        }

        [Fact]
        public void ALineThatOutgrowsItsBufferWithASubGlyphLayerBuildsAllItsQuads()
        {
            using (var platform = new NullPlatform(new PlatformOptions(), Root, new DisplayMode(800, 600, ScreenOrientation.LandscapeSensor, 8)))
            using (var game = new NullPlatformTests.TestGame(platform))
            {
                var texture = game.GraphicsDevice.CreateTexture<global::Evtero.Graphics.Texture2D>(global::Evtero.Graphics.SurfaceFormat.Rgba8888, 64, 64, false, IntPtr.Zero);
                var glyph = new Glyph(65, new Rectangle(0, 0, 8, 8), new Point(0, 0), new Size(8, 8), 1 / 64f, 1 / 64f);
                var shadow = new SubGlyph(new Rectangle(8, 0, 8, 8), new Point(0, 0), 1 / 64f, 1 / 64f);
                using (var map = new BitmapGlyphMap(texture, new Dictionary<int, int> { { 65, 0 } }, new[] { glyph }, new[,] { { shadow } }, null, 8, 8))
                {
                    var line = new GlyphLineProvider { GlyphMap = map, Text = "AAAAA" };
                    var quads = new RenderGlyphLineProvider(line);
                    Assert.Equal(5, quads.GetRenderGlyphLine().Count);

                    line.Text = new string('A', 15);
                    Assert.Equal(15, quads.GetRenderGlyphLine().Count);
                }
            }
        }
    }
}
