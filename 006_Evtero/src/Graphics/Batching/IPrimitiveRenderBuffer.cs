/*
 * PrepareBuffer takes a primitive type, texture and counts; AllocBuffer returns a PrimitiveBuffer
 * for index and vertex counts.
 */
namespace Evtero.Graphics.Batching
{
    public interface IPrimitiveRenderBuffer : IRenderBuffer
    {
        void PrepareBuffer(PrimitiveType primitiveType, Texture2D texture, int indicesCount, int verticesCount);
        PrimitiveBuffer AllocBuffer(int indicesCount, int verticesCount);
    }
}
