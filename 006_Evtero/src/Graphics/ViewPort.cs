using System.Runtime.InteropServices;

namespace Evtero.Graphics
{
    /// <summary>
    /// The target area, in pixels, that the projection is mapped onto.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ViewPort
    {
        public static readonly ViewPort Empty = new ViewPort(0, 0, 0, 0);

        public int Left;
        public int Top;
        public int Width;
        public int Height;

        public ViewPort(int left, int top, int width, int height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        public ViewPort(Rectangle rectangle)
        {
            Left = rectangle.X;
            Top = rectangle.Y;
            Width = rectangle.Width;
            Height = rectangle.Height;
        }
    }
}
