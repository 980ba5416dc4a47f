/*
 * A vertex buffer that takes stride before count and passes them to the base constructor in
 * count-then-stride order.
 */
namespace Evtero.Graphics.Buffers
{
    public abstract class VertexBuffer : AbstractBuffer
    {
        protected VertexBuffer(IGraphicsDevice device, int stride, int vertexCount, BufferUsage usage)
            : base(device, vertexCount, stride, usage)
        {
        }
    }
}
