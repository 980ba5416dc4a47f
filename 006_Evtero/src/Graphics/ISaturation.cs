/*
 * A settable float saturation scale.
 */
namespace Evtero.Graphics
{
    public interface ISaturation
    {
        float SaturationScale { get; set; }
    }
}
