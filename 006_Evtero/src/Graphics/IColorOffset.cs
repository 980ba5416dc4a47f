/*
 * Takes a ColorF by ref to set the color offset.
 */
namespace Evtero.Graphics
{
    public interface IColorOffset
    {
        void SetColor(ref ColorF color);
    }
}
