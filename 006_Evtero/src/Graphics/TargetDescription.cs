/*
 * Width and height of a render target view, both ints.
 */
namespace Evtero.Graphics
{
    public struct TargetDescription
    {
        public int Width;
        public int Height;
    }
}
