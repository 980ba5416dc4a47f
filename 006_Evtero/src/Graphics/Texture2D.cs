using System;

namespace Evtero.Graphics
{
    public abstract class Texture2D : Texture
    {
        protected Texture2D(IGraphicsDevice device, SurfaceFormat format, LevelDescription[] levelDescriptions, bool premultipliedAlpha)
            : base(device, format, levelDescriptions, premultipliedAlpha)
        {
        }

        protected abstract void SetDataInternal(IntPtr ptr, int level);

        protected abstract void SetSubDataInternal(IntPtr ptr, int level, int xOffset, int yOffset, int width, int height);

        /// <summary>
        /// Replaces a whole level with the pixels at ptr, laid out in Format.
        /// </summary>
        public void SetData(IntPtr ptr, int level)
        {
            SetDataInternal(ptr, level);
        }

        /// <summary>
        /// Replaces a region of level 0.
        /// </summary>
        public void SetSubData(IntPtr ptr, int xOffset, int yOffset, int width, int height)
        {
            SetSubDataInternal(ptr, 0, xOffset, yOffset, width, height);
        }
    }
}
