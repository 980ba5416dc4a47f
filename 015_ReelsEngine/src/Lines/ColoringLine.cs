/*
 * Pairs a color with a polyline; the second constructor copies both members from another instance.
 */
using Evtero;
using Evtero.Graphics.Primitives;

namespace ReelsEngine.Lines
{
    public class ColoringLine
    {
        public Color Color;

        public Polyline Line;

        public ColoringLine(Color color, Polyline line)
        {
            Color = color;
            Line = line;
        }

        public ColoringLine(ColoringLine other)
            : this(other.Color, other.Line)
        {
        }
    }
}
