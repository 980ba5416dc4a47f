/*
 * Describes a display mode as width, height, orientation and stencil size; Size is built from
 * Width and Height on each read.
 */
namespace Evtero.Platform
{
    public struct DisplayMode
    {
        public ScreenOrientation Orientation;
        public int Width;
        public int Height;
        public int Stencil;

        public DisplayMode(int width, int height, ScreenOrientation orientation, int stencil)
        {
            Orientation = orientation;
            Width = width;
            Height = height;
            Stencil = stencil;
        }

        public Size Size
        {
            get { return new Size(Width, Height); }
        }
    }
}
