/*
 * Forwards instanced drawing and attribute divisors to the NV entry points of the ES 2.0 binding,
 * casting integer enums to All.
 */
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL.Extensions
{
    internal class GlNvInstancedArrays : IGlInstancedArrays
    {
        public void DrawElementsInstanced(int primitiveType, int count, int type, System.IntPtr indices, int primcount)
        {
            GL.NV.DrawElementsInstanced((All)primitiveType, count, (All)type, indices, primcount);
        }

        public void VertexAttribDivisor(int location, int step)
        {
            GL.NV.VertexAttribDivisor(location, step);
        }
    }
}
