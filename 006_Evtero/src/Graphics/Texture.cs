namespace Evtero.Graphics
{
    /// <summary>
    /// A device texture of Format with its mip levels; level 0 gives Width and Height.
    /// </summary>
    public abstract class Texture : GraphicsResource
    {
        public readonly SurfaceFormat Format;
        public readonly LevelDescription[] LevelDescriptions;
        public readonly bool PremultipliedAlpha;
        public readonly int Width;
        public readonly int Height;
        public readonly float InverseWidth;
        public readonly float InverseHeight;

        protected Texture(IGraphicsDevice device, SurfaceFormat format, LevelDescription[] levelDescriptions, bool premultipliedAlpha)
            : base(device)
        {
            Format = format;
            LevelDescriptions = levelDescriptions;
            PremultipliedAlpha = premultipliedAlpha;
            Width = levelDescriptions[0].Width;
            Height = levelDescriptions[0].Height;
            InverseWidth = 1.0f / Width;
            InverseHeight = 1.0f / Height;
        }

        /// <summary>
        /// Bytes taken by a width x height surface of the format. The PVRTC formats are stored in
        /// blocks, so they have a minimum size: 16x8 for 2 bpp and 8x8 for 4 bpp.
        /// </summary>
        public static int SurfaceSize(SurfaceFormat format, int width, int height)
        {
            switch (format)
            {
                case SurfaceFormat.Rgba8888:
                case SurfaceFormat.Bgra8888:
                    return width * height * 4;
                case SurfaceFormat.Rgb888:
                    return width * height * 3;
                case SurfaceFormat.Rgb565:
                case SurfaceFormat.Rgba4444:
                case SurfaceFormat.Argb4444:
                case SurfaceFormat.Rgba5551:
                case SurfaceFormat.Argb1555:
                    return width * height * 2;
                case SurfaceFormat.Luminance:
                case SurfaceFormat.Alpha:
                    return width * height;
                case SurfaceFormat.RgbPvrtc2:
                case SurfaceFormat.RgbaPvrtc2:
                    return System.Math.Max(width, 16) * System.Math.Max(height, 8) * 2 / 8;
                case SurfaceFormat.RgbPvrtc4:
                case SurfaceFormat.RgbaPvrtc4:
                    return System.Math.Max(width, 8) * System.Math.Max(height, 8) * 4 / 8;
                default:
                    throw new System.NotSupportedException(format.ToString());
            }
        }
    }
}
