/*
 * An index buffer whose element stride is the numeric value of its IndexSize and whose element
 * count is the index count.
 */
namespace Evtero.Graphics.Buffers
{
    public abstract class IndexBuffer : AbstractBuffer
    {
        public readonly IndexSize IndexSize;

        protected IndexBuffer(IGraphicsDevice device, IndexSize size, int indexCount, BufferUsage bufferUsage)
            : base(device, indexCount, (int)size, bufferUsage)
        {
            IndexSize = size;
        }
    }
}
