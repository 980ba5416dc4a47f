/*
 * Contrast is write-only: there is a setter but no getter.
 */
namespace Evtero.Graphics
{
    public interface IContrastProgram
    {
        float Contrast { set; }
    }
}
