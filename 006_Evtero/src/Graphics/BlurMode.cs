/*
 * Vertical is 0 and the default; Horizontal is 1.
 */
namespace Evtero.Graphics
{
    public enum BlurMode
    {
        Vertical,
        Horizontal,
    }
}
