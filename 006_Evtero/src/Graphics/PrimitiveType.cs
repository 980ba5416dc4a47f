/*
 * TriangleList is 0 and the default; Undefined comes last at 4.
 */
namespace Evtero.Graphics
{
    public enum PrimitiveType
    {
        TriangleList,
        TriangleStrip,
        LineList,
        LineStrip,
        Undefined
    }
}
