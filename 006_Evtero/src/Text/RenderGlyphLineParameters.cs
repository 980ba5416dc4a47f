/*
 * Placement settings for rendered glyph lines: stretch mode and direction, horizontal and vertical
 * alignment, target size, and clip flags. Horizontal | Vertical equals 3, which sets both axes.
 */
using System;
using Evtero.Renderers;

namespace Evtero.Text
{
    public struct RenderGlyphLineParameters
    {
        [Flags]
        public enum ClipFlags
        {
            None = 0,
            Horizontal = 0x1,
            Vertical = 0x2
        }

        public StretchMode StretchMode;
        public StretchDirection StretchDirection;
        public HAlignment HAlignment;
        public VAlignment VAlignment;
        public Size Size;
        public ClipFlags Clip;
    }
}
