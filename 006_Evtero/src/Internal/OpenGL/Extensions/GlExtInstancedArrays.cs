/*
 * Forwards instanced drawing and attribute divisors to the EXT entry points of the ES 2.0 binding,
 * casting integer enums to All.
 */
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL.Extensions
{
    internal class GlExtInstancedArrays : IGlInstancedArrays
    {
        public void DrawElementsInstanced(int primitiveType, int count, int type, System.IntPtr indices, int primcount)
        {
            GL.Ext.DrawElementsInstanced((All)primitiveType, count, (All)type, indices, primcount);
        }

        public void VertexAttribDivisor(int location, int step)
        {
            GL.Ext.VertexAttribDivisor(location, step);
        }
    }
}
