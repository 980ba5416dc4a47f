/*
 * Brightness is write-only: there is a setter but no getter.
 */
namespace Evtero.Graphics
{
    public interface IBrightnessProgram
    {
        float Brightness { set; }
    }
}
