using System;

namespace Communicator.Core
{
    public class SizeSubstitute
    {
        public SizeSubstitute()
        { }

        public SizeSubstitute(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public Int32 Width { get; set; }

        public Int32 Height { get; set; }
    }

    public class RectangleSubstitute
    {
        public RectangleSubstitute()
        { }

        public RectangleSubstitute(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public Int32 X { get; set; }

        public Int32 Y { get; set; }

        public Int32 Width { get; set; }

        public Int32 Height { get; set; }
    }

    public class Vector2DSubstitute
    {
        public Vector2DSubstitute()
        { }

        public Vector2DSubstitute(float x, float y)
        {
            X = x;
            Y = y;
        }

        public Single X { get; set; }

        public Single Y { get; set; }
    }
}
