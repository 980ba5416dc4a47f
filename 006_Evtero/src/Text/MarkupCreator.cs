/*
 * Wraps measured tokens into lines greedily: each token joins the current line while the running
 * width stays below bounds.Width, and a single carriage-return glyph (Id 13) forces a break. After
 * any break, the following space tokens (first glyph Id 32) and empty tokens are skipped. Map
 * holds one list of token indices per line.
 */
using System.Collections.Generic;
using Evtero.Renderers;

namespace Evtero.Text
{
    public class MarkupCreator : IMarkupCreator
    {
        public Markup CreateMarkup(GlyphLine[] tokens, Size bounds, int offset, int count)
        {
            var lines = new List<List<int>>(5);
            var line = new List<int>(10);

            float blockWidth = 0;
            for (int i = offset; i < count + offset;)
            {
                var token = tokens[i];
                
                if (token.Count == 1 && token.Glyphs[0].Glyph.Id == 13)
                {
                    line = AddLine(lines, line);
                    blockWidth = 0;
                    i = SkipSpaces(tokens, ++i);
                    continue;
                }

                // Uses >=, so a token that would exactly fill the width wraps: a width of 100, a
                // running width of 60 and a token of 40 cause a break.
                if (blockWidth + token.Bounds.Width >= bounds.Width)
                {
                    // A token wider than bounds on an empty line goes alone on its own line;
                    // otherwise i would not advance and the loop would not end.
                    if (line.Count == 0)
                    {
                        line.Add(i);
                        ++i;
                    }
                    line = AddLine(lines, line);
                    blockWidth = 0;
                    i = SkipSpaces(tokens, i);
                    // One carriage-return token right after a wrap is consumed, so it does not add
                    // a second break.
                    i = SkipReturnCaret(tokens, i);
                    continue;
                }

                line.Add(i);
                blockWidth += token.Bounds.Width;
                ++i;
            }

            // The last partial line is kept; no empty line follows a trailing break.
            if (line.Count > 0)
                AddLine(lines, line);

            return new Markup
            {
                Map = lines,
                Tokens = tokens
            };
        }

        private static List<int> AddLine(List<List<int>> linesIndices, List<int> lineIndices)
        {
            linesIndices.Add(lineIndices);
            return new List<int>();
        }

        private static int SkipSpaces(GlyphLine[] tokens, int tokenIdx)
        {
            for (; tokenIdx < tokens.Length; tokenIdx++)
            {
                var token = tokens[tokenIdx];
                if (token.Count != 0 && token.Glyphs[0].Glyph.Id != 32)
                    break;
            }
            return tokenIdx;
        }

        private static int SkipReturnCaret(GlyphLine[] tokens, int tokenIdx)
        {
            if (tokenIdx < tokens.Length)
            {
                var token = tokens[tokenIdx];
                if (token.Count > 0 && token.Glyphs[0].Glyph.Id == 13)
                    return tokenIdx + 1;
            }
            return tokenIdx;
        }
    }
}
