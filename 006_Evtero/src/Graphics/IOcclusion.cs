/*
 * A center point and a float edge value.
 */
namespace Evtero.Graphics
{
    public interface IOcclusion
    {
        Vector2D Center { get; set; }
        float Edge { get; set; }
    }
}
