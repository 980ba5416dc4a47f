/*
 * Declares the loader options and the abstract image that every decoded picture exposes: format,
 * size, premultiplied flag and a pointer to the top mipmap level. Static helpers check a stream's
 * leading bytes to decide which decoder fits, and each one rewinds to the start first. Blit copies
 * a clipped rectangle of raw pixels between two images of the same format, row by row through
 * unmanaged pointers.
 */
using System;
using System.IO;
using Evtero.Graphics;
using Evtero.Utils;

namespace Evtero.Images
{
    /// <summary>
    /// ImageLoader が読み込む際のオプションを指定します。
    /// </summary>
    public struct ImageOption : IEquatable<ImageOption>
    {
        /// <summary>
        /// 読み込み時に画像についての固定サイズ指定をします。
        /// </summary>
        public ScaleOption Scale;

        /// <summary>
        /// コンバート後の幅を指定します。
        /// </summary>
        public int OutWidth;
        /// <summary>
        /// コンバート後の高さ を指定します。
        /// </summary>
        public int OutHeight;

        /// <summary>
        /// Two options are equal only when the scale mode and both output dimensions match.
        /// </summary>
        public bool Equals(ImageOption other)
        {
            return Scale == other.Scale && OutWidth == other.OutWidth && OutHeight == other.OutHeight;
        }

        /// <summary>
        /// OutWidth and OutHeight stay zero here, so only the scale mode is set.
        /// </summary>
        public static readonly ImageOption DefaultImageOption = new ImageOption
        {
            Scale = ScaleOption.None
        };
    }

    /// <summary>
    /// 画像を表現する基本クラスです。
    /// </summary>
    public abstract class Image : DisposableResource
    {
        public abstract bool PremultipliedAlpha { get; }
        public abstract SurfaceFormat GetFormat();
        public abstract int GetWidth();
        public abstract int GetHeight();
        public abstract IntPtr GetData();
        public abstract MipmapArray MipmapArray { get; }

        public static bool GifCompatible(Stream st)
        {
            // Seeking to the start means the stream must be seekable, and it is left just after
            // the bytes read. ReadByte returns -1 at end of stream, which never matches, so a
            // stream shorter than the signature gives false.
            st.Seek(0, SeekOrigin.Begin);
            var b = new[] {(byte) 'G', (byte) 'I', (byte) 'F'};
            for (var i = 0; i < 3; i++)
            {
                if (st.ReadByte() != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        public static bool JpegCompatible(Stream st)
        {
            st.Seek(0, SeekOrigin.Begin);
            var signCompatible = true;
            var b = new byte[] {0xFF, 0xD8};
            for (var i = 0; i < 2; i++)
            {
                // The && short-circuits, so reading stops at the first byte that does not match.
                signCompatible = signCompatible && st.ReadByte() == b[i];
            }
            return signCompatible;
        }

        public static bool PngCompatible(Stream st)
        {
            st.Seek(0, SeekOrigin.Begin);
            var signCompatible = true;
            var b = new byte[] {(byte) 137, (byte) 80, (byte) 78, (byte) 71, (byte) 13, (byte) 10, (byte) 26, (byte) 10};
            for (var i = 0; i < 8; i++)
            {
                signCompatible = signCompatible && st.ReadByte() == b[i];
            }
            return signCompatible;
        }

        public static unsafe void Blit(Image srcImage, Rectangle srcRect, Image dstImage, Point dstPos)
        {
            // Matching formats guarantee that both images use the same number of bytes per pixel,
            // which the copy below depends on.
            if (srcImage.GetFormat() != dstImage.GetFormat())
            {
                throw new ArgumentException("Source and destination image format are different");
            }

            // Clips the source rectangle to the source image and shifts the destination by
            // whatever is cut off the left or top. For example, X -3 with width 10 becomes X 0
            // with width 7, and dstPos.X moves right by 3.
            if (srcRect.X < 0)
            {
                srcRect.Width += srcRect.X;
                dstPos.X -= srcRect.X;
                srcRect.X = 0;
            }
            if (srcRect.Y < 0)
            {
                srcRect.Height += srcRect.Y;
                dstPos.Y -= srcRect.Y;
                srcRect.Y = 0;
            }
            if (srcRect.X + srcRect.Width > srcImage.GetWidth())
            {
                srcRect.Width = srcImage.GetWidth() - srcRect.X;
            }
            if (srcRect.Y + srcRect.Height > srcImage.GetHeight())
            {
                srcRect.Height = srcImage.GetHeight() - srcRect.Y;
            }

            // Clips against the destination the same way, moving the source origin by the amount
            // cut. The width only shrinks while X grows by the same amount, so the right edge
            // found by the source clipping is kept.
            if (dstPos.X < 0)
            {
                srcRect.Width += dstPos.X;
                srcRect.X -= dstPos.X;
                dstPos.X = 0;
            }
            if (dstPos.Y < 0)
            {
                srcRect.Height += dstPos.Y;
                srcRect.Y -= dstPos.Y;
                dstPos.Y = 0;
            }
            if (dstPos.X + srcRect.Width > dstImage.GetWidth())
            {
                srcRect.Width = dstImage.GetWidth() - dstPos.X;
            }
            if (dstPos.Y + srcRect.Height > dstImage.GetHeight())
            {
                srcRect.Height = dstImage.GetHeight() - dstPos.Y;
            }

            // Nothing is copied if the clipped rectangle reports IsInvalid.
            if (!srcRect.IsInvalid)
            {
                // Bytes per pixel is the size of a 1x1 surface, and each image's row stride is its
                // width times that value.
                var bpp = Texture.SurfaceSize(srcImage.GetFormat(), 1, 1);
                var srcPitch = srcImage.GetWidth()*bpp;
                var dstPitch = dstImage.GetWidth()*bpp;

                var lineSize = srcRect.Width*bpp;
                var rows = srcRect.Height;

                var srcPixel = ((byte*) srcImage.GetData()) + srcRect.X*bpp + srcRect.Y*srcPitch;
                var dstPixel = ((byte*) dstImage.GetData()) + dstPos.X*bpp + dstPos.Y*dstPitch;

                // Copies one row of lineSize bytes per pass, then advances each pointer by its own
                // image's stride.
                while (rows-- > 0)
                {
                    MarshalExtension.Copy(srcPixel, dstPixel, lineSize);
                    srcPixel += srcPitch;
                    dstPixel += dstPitch;
                }
            }
        }
    }
}
