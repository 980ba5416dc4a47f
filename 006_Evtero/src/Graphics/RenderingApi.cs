/*
 * Graphics back-end choice; Null is 0 and the default value.
 */
namespace Evtero.Graphics
{
    public enum RenderingApi
    {
        Null,
        OpenGlEs,
        OpenGl,
        DirectX11
    }
}
