/*
 * Builds a GlyphBlock from a Markup, whose Map lists, for each output line, the indices of the
 * measured tokens it holds. For each line in the requested range it concatenates the tokens'
 * glyphs and sub-glyphs into one GlyphLine and sums the token widths. The block grows to the
 * widest line and to the total height of all lines.
 */
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Text
{
    /// <summary>
    /// One measured run of glyphs: characters with their advances, sub-glyphs indexed [layer,
    /// glyph], the filled Count and the size the run spans.
    /// </summary>
    public struct GlyphLine
    {
        public GlyphCharacter[] Glyphs;
        public SubGlyph[,] SubGlyphs;
        public int Count;
        public SizeF Bounds;

        public static readonly GlyphLine EmptyGlyphLine = new GlyphLine
        {
            Bounds = SizeF.Empty,
            Count = 0,
            Glyphs = new GlyphCharacter[0],
            SubGlyphs = new SubGlyph[0, 0]
        };
    }

    public class GlyphBlockCreator : IGlyphBlockCreator
    {
        public GlyphBlock CreateGlyphBlock(Markup markup, int offset, int count)
        {
            var tokens = markup.Tokens;
            var lines = markup.Map;

            // Empty lines take the height of the first token, or 0 when there are no tokens.
            var height = tokens.Length > 0 ? tokens[0].Bounds.Height : 0;
            // Sized to every markup line, but only lines offset to offset + count - 1 are filled;
            // the rest keep default values.
            var glyphsLines = new GlyphLine[lines.Count];
            var blockBounds = SizeF.Empty;

            count += offset;
            for (var i = offset; i < count; i++)
            {
                var line = lines[i];
                // Starts at int.MaxValue so the loop below keeps the smallest token layer count;
                // an empty line has no layers.
                var subLayersCount = int.MaxValue;
                var glyphsCount = 0;
                var lineBounds = SizeF.Empty;
                
                if (line.Count == 0)
                {
                    subLayersCount = 0;
                    lineBounds.Height = height;
                }
                else
                {
                    for (var j = 0; j < line.Count; j++)
                    {
                        var token = tokens[line[j]];
                        glyphsCount += token.Count;

                        // Only layers that every token has are kept: tokens with 2 and 1 layers
                        // give a line with 1.
                        var tokenSubLayersCount = token.SubGlyphs.GetLength(0);
                        if (tokenSubLayersCount < subLayersCount)
                            subLayersCount = tokenSubLayersCount;

                        lineBounds.Width += token.Bounds.Width;
                        // The line height is the last token's height, not the tallest one.
                        lineBounds.Height = token.Bounds.Height;
                    }
                }

                var result = new GlyphLine
                {
                    Bounds = lineBounds,
                    Count = glyphsCount,
                    Glyphs = new GlyphCharacter[glyphsCount],
                    SubGlyphs = new SubGlyph[subLayersCount, glyphsCount]
                };

                if (lineBounds.Width > blockBounds.Width)
                    blockBounds.Width = lineBounds.Width;

                blockBounds.Height += lineBounds.Height;

                var j1 = 0;
                var id = 0;
                for (; j1 < line.Count; j1++)
                {
                    var token = tokens[line[j1]];
                    var tokenGlyphs = token.Glyphs;
                    for (var j2 = 0; j2 < token.Count; j2++)
                    {
                        result.Glyphs[id++] = tokenGlyphs[j2];
                    }
                }

                // Sub-glyphs are copied one layer at a time, and the column counter restarts for
                // each layer so that column k matches glyph k of the line.
                for (var j3 = 0; j3 < subLayersCount; j3++)
                {
                    var j4 = 0;
                    var id1 = 0;
                    for (; j4 < line.Count; j4++)
                    {
                        var token = tokens[line[j4]];
                        var tokenSubGlyphs = token.SubGlyphs;
                        for (var j5 = 0; j5 < token.Count; j5++)
                        {
                            result.SubGlyphs[j3, id1++] = tokenSubGlyphs[j3, j5];
                        }
                    }
                }

                glyphsLines[i] = result;
            }

            return new GlyphBlock
            {
                Bounds = blockBounds,
                GlyphsLines = glyphsLines
            };
        }
    }
}
