using System;

namespace SF.Common.Screen
{
    /// <summary>
    /// A proportion width:height and the name scene files use for it, e.g. "16x9".
    /// </summary>
    public class AspectRatio
    {
        public AspectRatio(AspectType type, int width, int height)
        {
            Type = type;
            Width = width;
            Height = height;
        }

        public AspectType Type { get; }

        public int Width { get; }

        public int Height { get; }

        public float Value => (float)Width / Height;

        public string AsAspectString()
        {
            return $"{Width}x{Height}";
        }

        public override string ToString()
        {
            return AsAspectString();
        }

        public static AspectRatio FromType(AspectType type)
        {
            switch (type)
            {
                case AspectType.Ratio4to3:
                    return new AspectRatio(type, 4, 3);
                case AspectType.Ratio3to2:
                    return new AspectRatio(type, 3, 2);
                case AspectType.Ratio5to3:
                    return new AspectRatio(type, 5, 3);
                case AspectType.Ratio16to9:
                    return new AspectRatio(type, 16, 9);
                case AspectType.Ratio12X5:
                    return new AspectRatio(type, 12, 5);
                default:
                    throw new NotSupportedException($"Aspect type {type} has no proportion");
            }
        }
    }
}
