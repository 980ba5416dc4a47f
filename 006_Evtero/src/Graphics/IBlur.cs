/*
 * Settable blur values: a radius and its multiplier, a direction Mode, a TextureFunction, a color
 * and an alpha multiplier.
 */
namespace Evtero.Graphics
{
    public interface IBlur
    {
        float RadiusMultiplier { get; set; }
        int Radius { get; set; }
        BlurMode Mode { get; set; }
        TextureFunction Function { get; set; }
        Color Color { get; set; }
        float AlphaMultiplier { get; set; }
    }
}
