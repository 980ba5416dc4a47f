/*
 * Vertex buffer for the device that draws nothing: uploads are dropped, Map returns IntPtr.Zero
 * and UnMap does nothing, while both context callbacks throw NotSupportedException.
 */
using System;
using Evtero.Graphics.Buffers;

namespace Evtero.Graphics.NullGraphics
{
    internal class NullVertexBuffer : VertexBuffer
    {
        #region Constructors

        public NullVertexBuffer(IGraphicsDevice device, int stride, int vertexCount, BufferUsage usage)
            : base(device, stride, vertexCount, usage)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// The returned pointer is IntPtr.Zero, so there is no memory behind the map for a caller
        /// to write into.
        /// </summary>
        protected override IntPtr MapInternal(BufferMapMode mapMode)
        {
            return IntPtr.Zero;
        }

        protected override void UnMapInternal()
        {
        }

        protected override void SetDataInternal(IntPtr data, int vertexCount)
        {
        }

        protected override void SetSubDataInternal(IntPtr data, int offset, int vertexCount)
        {
        }

        protected override void OnContextLost()
        {
            throw new NotSupportedException();
        }

        protected override void OnContextReady()
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
