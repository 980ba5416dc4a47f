/*
 * A single settable TextureFunction.
 */
namespace Evtero.Graphics
{
    public interface IVertexColor
    {
        TextureFunction TextureFunction { get; set; }
    }
}
