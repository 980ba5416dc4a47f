/*
 * Holds an image with one level, whose pixels live in an unmanaged block sized from the format and
 * dimensions. The Image accessors expose that level, and dispose frees the block. The block is not
 * zeroed, so callers fill it themselves, for example through Image.Blit.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Graphics;

namespace Evtero.Images
{
    public class BitmapImage : Image
    {
        private readonly MipmapArray _mipmapArray;
        private readonly SurfaceFormat _format;
        private readonly bool _premultiplied;

        public BitmapImage(SurfaceFormat format, int width, int height, bool premultiplied)
        {
            _mipmapArray = new MipmapArray(new LevelDescription[1], new IntPtr[1]);
            _format = format;
            _premultiplied = premultiplied;
            // The row size in bytes comes from a surface one pixel high, and the whole buffer is
            // that size times the height.
            var pitch = Texture.SurfaceSize(_format, width, 1);

            _mipmapArray.Descriptions[0].Width = width;
            _mipmapArray.Descriptions[0].Height = height;
            _mipmapArray.Descriptions[0].Pitch = pitch;
            _mipmapArray.Data[0] = Marshal.AllocHGlobal(pitch*height);
        }

        public override SurfaceFormat GetFormat()
        {
            return _format;
        }

        public override int GetWidth()
        {
            return _mipmapArray.Descriptions[0].Width;
        }

        public override int GetHeight()
        {
            return _mipmapArray.Descriptions[0].Height;
        }

        public override IntPtr GetData()
        {
            return _mipmapArray.Data[0];
        }

        public override MipmapArray MipmapArray { get { return _mipmapArray; } }

        public override bool PremultipliedAlpha { get { return _premultiplied; } }

        protected override void Dispose(bool disposing)
        {
            // Frees the pixel block whatever the value of disposing, because the garbage collector
            // does not reclaim unmanaged memory.
            Marshal.FreeHGlobal(_mipmapArray.Data[0]);
            base.Dispose(disposing);
        }
    }
}
