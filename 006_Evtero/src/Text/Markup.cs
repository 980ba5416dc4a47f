/*
 * Pairs the token lines with a map stored as a list of integer lists.
 */
using System.Collections.Generic;

namespace Evtero.Text
{
    public struct Markup
    {
        public List<List<int>> Map;
        public GlyphLine[] Tokens;
    }
}
