/*
 * Roles a vertex attribute can play; Position is 0, the default when nothing is set.
 */
namespace Evtero.Graphics.VertexLayout
{
    public enum VertexUsage
    {
        Position,
        Color,
        TextureCoordinate,
        Origin,
        Transform
    }
}
