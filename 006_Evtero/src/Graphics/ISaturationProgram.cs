/*
 * Saturation is write-only: there is a setter but no getter.
 */
namespace Evtero.Graphics
{
    public interface ISaturationProgram
    {
        float Saturation { set; }
    }
}
