/*
 * Index buffer for the device that draws nothing: SetData and SetSubData accept data and drop it,
 * while mapping, unmapping and context restore throw NotSupportedException.
 */
using System;
using Evtero.Graphics.Buffers;

namespace Evtero.Graphics.NullGraphics
{
    public class NullIndexBuffer : IndexBuffer
    {
        #region Constructors

        public NullIndexBuffer(IGraphicsDevice device, IndexSize size, int indexCount, BufferUsage usage)
            : base(device, size, indexCount, usage)
        {
        }
        #endregion

        #region Methods

        protected override void SetDataInternal(IntPtr data, int indexCount)
        {
        }

        protected override void SetSubDataInternal(IntPtr data, int offset, int indexCount)
        {
        }

        protected override IntPtr MapInternal(BufferMapMode mapMode)
        {
            throw new NotSupportedException();
        }

        protected override void UnMapInternal()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Context loss is a no-op here, yet OnContextReady throws, so a loss followed by a restore
        /// fails at the restore step.
        /// </summary>
        protected override void OnContextLost()
        {
        }

        protected override void OnContextReady()
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
