/*
 * Vertex attribute data formats with implicit values from 0; Vector2D is 0 and so the default.
 */
namespace Evtero.Graphics.VertexLayout
{
    public enum VertexFormat
    {
        Vector2D,
        Color,
        ColorF,
        Matrix2D,
        Vector4D
    }
}
