/*
 * Forwards instanced drawing and attribute divisors to the core OpenGL ES 3.0 calls, casting the
 * integers to the primitive and index type enums.
 */
using System;
using OpenTK.Graphics.ES30;

namespace Evtero.Internal.OpenGL.Extensions
{
    internal class GlInstancedArrays : IGlInstancedArrays
    {
        public void DrawElementsInstanced(int primitiveType, int count, int type, IntPtr indices, int primcount)
        {
            GL.DrawElementsInstanced((PrimitiveType)primitiveType, count, (DrawElementsType) type, indices, primcount);
        }

        public void VertexAttribDivisor(int location, int step)
        {
            GL.VertexAttribDivisor(location, step);
        }
    }
}
