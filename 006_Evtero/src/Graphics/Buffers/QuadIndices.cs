/*
 * Builds a static 16-bit index buffer that turns each group of four vertices into two triangles.
 * It uploads the indices again whenever the graphics context is ready again.
 */
using System;

namespace Evtero.Graphics.Buffers
{
    public sealed class QuadIndices : GraphicsObject
    {
        /// <summary>
        /// 65532 is 10922 quads of 6 indices each. Those 10922 quads use 43688 vertices, so the
        /// last index is 43687, within ushort range.
        /// </summary>
        public const int MaxIndices = 65532;
        public const int MaxVertices = 43688; // MaxIndices * 2 / 3

        readonly ushort[] _indices;
        public readonly IndexBuffer IndexBuffer;

        public QuadIndices(IGraphicsDevice device) : base(device)
        {
            ushort startIndex = 0;

            _indices = new ushort[MaxIndices];

            int i = 0;
            // Each pass writes 0,1,2 and 0,2,3, shifted by 4 per quad. Because MaxIndices is a
            // multiple of 6, the loop fills the array completely.
            while (i + 5 < MaxIndices)
            {
                _indices[i++] = startIndex;
                _indices[i++] = (ushort)(startIndex + 1);
                _indices[i++] = (ushort)(startIndex + 2);
                _indices[i++] = startIndex;
                _indices[i++] = (ushort)(startIndex + 2);
                _indices[i++] = (ushort)(startIndex + 3);
                startIndex += 4;
            }

            IndexBuffer = device.CreateIndexBuffer(IndexSize.UnsignedShort, _indices.Length, BufferUsage.Static);
            Init();
        }



        unsafe void Init()
        {
            fixed (ushort* pointer = _indices)
                IndexBuffer.SetData(new IntPtr(pointer), _indices.Length);
            Evtero.Dev.Log.WriteLine("recreate index buffer with size {0}", _indices.Length);
        }

        protected override void OnContextLost()
        {

        }

        protected override void OnContextReady()
        {
            // The device object is restored first, and then the same indices are uploaded again.
            IndexBuffer.ContextReady();
            Init();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                IndexBuffer.Dispose();
            base.Dispose(disposing);
        }
    }
}
