/*
 * A settable float contrast scale.
 */
namespace Evtero.Graphics
{
    public interface IContrast
    {
        float ContrastScale { get; set; }
    }
}
