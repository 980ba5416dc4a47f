/*
 * A settable float brightness factor.
 */
namespace Evtero.Graphics
{
    public interface IBrightness
    {
        float BrightnessFactor { get; set; }
    }
}
