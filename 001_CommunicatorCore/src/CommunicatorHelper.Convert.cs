using Evtero;

namespace Communicator.Core
{
    public static partial class CommunicatorHelper
    {
        /// <summary>
        /// Engine values that have a substitute are sent as that substitute; any other value is
        /// sent as it is.
        /// </summary>
        public static object ConvertFromEvteroType(object value)
        {
            if (value is Color)
            {
                return new ColorSubstitute { Color = ((Color)value).Argb };
            }
            if (value is Size)
            {
                var size = (Size)value;
                return new SizeSubstitute(size.Width, size.Height);
            }
            if (value is Rectangle)
            {
                var rectangle = (Rectangle)value;
                return new RectangleSubstitute(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            }
            if (value is Vector2D)
            {
                var vector = (Vector2D)value;
                return new Vector2DSubstitute(vector.X, vector.Y);
            }
            return value;
        }

        /// <summary>
        /// The reverse of ConvertFromEvteroType: a substitute becomes the engine value it stands for.
        /// </summary>
        public static object ConvertToEvteroType(object value)
        {
            var color = value as ColorSubstitute;
            if (color != null)
            {
                return new Color(color.Color);
            }
            var size = value as SizeSubstitute;
            if (size != null)
            {
                return new Size(size.Width, size.Height);
            }
            var rectangle = value as RectangleSubstitute;
            if (rectangle != null)
            {
                return new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            }
            var vector = value as Vector2DSubstitute;
            if (vector != null)
            {
                return new Vector2D(vector.X, vector.Y);
            }
            return value;
        }
    }
}
