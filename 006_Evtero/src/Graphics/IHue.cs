/*
 * A settable float hue angle.
 */
namespace Evtero.Graphics
{
    public interface IHue
    {
        float HueAngle { get; set; }
    }
}
