/*
 * Light map settings: center, spot size, diffuse and ambient ColorF, and a blur radius with its
 * multiplier.
 */
namespace Evtero.Graphics
{
    public interface ILightMap
    {
        Vector2D Center { get; set; }
        Vector2D SpotSize { get; set; }
        ColorF DiffuseColor { get; set; }
        ColorF AmbientColor { get; set; }
        int BlurRadius { get; set; }
        float BlurMultiplier { get; set; }
    }
}
