using System.Collections.Generic;
using Evtero.Extensions;

namespace Evtero.Text
{
    public struct Markup
    {
        public List<List<int>> Map;
        public GlyphLine[] Tokens;
    }
}
