/*
 * Hue is write-only: there is a setter but no getter.
 */
namespace Evtero.Graphics
{
    public interface IHueProgram
    {
        float Hue { set; }
    }
}
