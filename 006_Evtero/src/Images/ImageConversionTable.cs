/*
 * Holds two lookups for converting pixel formats during loading. A per-instance table says which
 * format each loaded format should become, and a shared matrix holds routines that turn pixel data
 * of one format into another. A loader asks ToOutFormat for the target and then
 * GetConversionFunction for a routine. A null routine means the pair has no conversion, and the
 * data stays as read.
 */
using System;
using Evtero.Graphics;

namespace Evtero.Images
{
    /// <summary>
    /// 読み込む画像フォーマットとテクスチャ化する画像フォーマットのマップを指定します。
    /// </summary>
    public class ImageConversionTable
    {
        /// <summary>
        /// Entries are indexed by the integer values of the input and output SurfaceFormat, and any
        /// pair not assigned here stays null. Each routine takes the data pointer, width and height
        /// and returns a pointer. PvrImage treats IntPtr.Zero as a sign that the data was converted
        /// in place, and any other value as a new buffer that replaces the old one.
        /// </summary>
        private static Func<IntPtr, int, int, IntPtr>[,] CreateConversionMatrix()
        {
            var matrix = new Func<IntPtr, int, int, IntPtr>[15, 15];

            matrix[(int)SurfaceFormat.Rgba4444,
                (int)SurfaceFormat.Rgba8888] = SwizzlingTools.ConvertRgba4444ToRgba8888;
            matrix[(int)SurfaceFormat.Rgba5551,
                (int)SurfaceFormat.Rgba8888] = SwizzlingTools.ConvertRgba5551ToRgba8888;
            matrix[(int)SurfaceFormat.Rgba5551,
                (int)SurfaceFormat.Argb1555] = SwizzlingTools.ConvertRgba5551ToArgb1555Inplace;
            matrix[(int)SurfaceFormat.Rgba4444,
                (int)SurfaceFormat.Argb4444] = SwizzlingTools.ConvertRgba4444ToArgb4444Inplace;
            matrix[(int)SurfaceFormat.Rgba8888,
                (int)SurfaceFormat.Bgra8888] = SwizzlingTools.ConvertBgra8888ToRgba8888Inplace;
            matrix[(int)SurfaceFormat.Rgb565,
                (int)SurfaceFormat.Rgba8888] = SwizzlingTools.ConvertRgb565ToRgba8888;
            matrix[(int)SurfaceFormat.Rgb565,
                (int)SurfaceFormat.Bgra8888] = SwizzlingTools.ConvertRgb565ToBgra8888;
            matrix[(int)SurfaceFormat.Rgba4444,
                (int)SurfaceFormat.Bgra8888] = SwizzlingTools.ConvertRgba4444ToBgra8888;
            matrix[(int)SurfaceFormat.Argb4444,
                (int)SurfaceFormat.Bgra8888] = SwizzlingTools.ConvertArgb4444ToBgra8888;
            matrix[(int)SurfaceFormat.Argb1555,
                (int)SurfaceFormat.Bgra8888] = SwizzlingTools.ConvertArgb1555ToBgra8888;
            matrix[(int)SurfaceFormat.Rgba5551,
                (int)SurfaceFormat.Bgra8888] = SwizzlingTools.ConvertRgba5551ToBgra8888;
            matrix[(int)SurfaceFormat.Argb4444,
                (int)SurfaceFormat.Rgba4444] = SwizzlingTools.ConvertArgb4444ToRgba4444Inplace;
            matrix[(int)SurfaceFormat.Argb4444,
                (int)SurfaceFormat.Rgba8888] = SwizzlingTools.ConvertArgb4444ToRgba8888;
            matrix[(int)SurfaceFormat.Argb1555,
                (int)SurfaceFormat.Rgba8888] = SwizzlingTools.ConvertArgb1555ToRgba8888;
            matrix[(int)SurfaceFormat.Argb1555,
                (int)SurfaceFormat.Rgba5551] = SwizzlingTools.ConvertArgb1555ToRgba5551Inplace;
            matrix[(int)SurfaceFormat.Bgra8888,
                (int)SurfaceFormat.Rgba8888] = SwizzlingTools.ConvertBgra8888ToRgba8888Inplace;

            return matrix;
        }

        /// <summary>
        /// Built once when the class is first used, and shared by every table.
        /// </summary>
        private static readonly Func<IntPtr, int, int, IntPtr>[,] ConvertionMatrix = CreateConversionMatrix();

        /// <summary>
        /// Holds one target format per input format, indexed by the input's integer value. A format
        /// value of 15 or more throws IndexOutOfRangeException, both here and in the matrix.
        /// </summary>
        private readonly SurfaceFormat[] _table = new SurfaceFormat[15];

        public void SetInOutFormat(SurfaceFormat inFormat, SurfaceFormat outFormat)
        {
            _table[(int) inFormat] = outFormat;
        }

        public SurfaceFormat ToOutFormat(SurfaceFormat inFormat)
        {
            return _table[(int) inFormat];
        }

        /// <summary>
        /// Marks every input as Unknown. A new table is not cleared, so its entries start at the
        /// enum value 0.
        /// </summary>
        public void Clear()
        {
            for (var i = 0; i < _table.Length; i++)
            {
                _table[i] = SurfaceFormat.Unknown;
            }
        }

        public static Func<IntPtr, int, int, IntPtr> GetConversionFunction(SurfaceFormat inFormat,
            SurfaceFormat outFormat)
        {
            return ConvertionMatrix[(int) inFormat, (int) outFormat];
        }
    }
}
