using Evtero.Graphics.VertexLayout;

namespace Evtero.Internal.OpenGL
{
    /// <summary>
    /// Second index of the programs' attribute location tables: a vertex element's usage.
    /// </summary>
    internal static class VertexLayout
    {
        public const int SlotPos = (int)VertexUsage.Position;
        public const int SlotColor = (int)VertexUsage.Color;
        public const int SlotTexCoord = (int)VertexUsage.TextureCoordinate;
        public const int SlotOrigin = (int)VertexUsage.Origin;
        public const int SlotTransform = (int)VertexUsage.Transform;
    }
}
