/*
 * Sequential, 4-byte packed layout: a BoneVertexCount followed by a Uv.
 */
using System.Runtime.InteropServices;

namespace Evtero.Graphics
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct SkinnedVertex
    {
        public int BoneVertexCount;
        public Vector2D Uv;
    }
}
