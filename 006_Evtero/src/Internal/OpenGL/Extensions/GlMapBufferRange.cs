/*
 * Maps and unmaps buffer ranges with the core OpenGL ES 3.0 calls, widening offset and length to
 * IntPtr and casting access flags.
 */
using System;
using OpenTK.Graphics.ES30;

namespace Evtero.Internal.OpenGL.Extensions
{
    internal class GlMapBufferRange : IGlMapBufferRange
    {
        public IntPtr MapBufferRange(int target, int offset, int length, int accessMode)
        {
            return GL.MapBufferRange((BufferTarget) target, (IntPtr) offset, (IntPtr) length, (BufferAccessMask)accessMode);
        }

        public void UnMapBuffer(int target)
        {
            GL.UnmapBuffer((BufferTarget)target);
        }
    }
}
