/*
 * Texture that passes only the format, the mipmap descriptions and the alpha flag to its base,
 * while its uploads and context callbacks return without effect. It derives from RenderTarget2D,
 * so the type system accepts every NullTexture2D, and therefore every texture this device creates,
 * wherever a RenderTarget2D is expected.
 */
using System;

namespace Evtero.Graphics.NullGraphics
{
    public class NullTexture2D : RenderTarget2D
    {
        #region Constructors

        public NullTexture2D(IGraphicsDevice device, SurfaceFormat format, MipmapArray mipmapArray,
            bool premultipliedAlpha)
            : base(device, format, mipmapArray.Descriptions, premultipliedAlpha)
        {
        }
        #endregion

        #region Methods

        protected override void OnContextReady()
        {
        }

        protected override void OnContextLost()
        {
        }

        protected override void SetDataInternal(IntPtr ptr, int level)
        {
        }

        protected override void SetSubDataInternal(IntPtr ptr, int level, int xOffset, int yOffset, int width,
            int height)
        {
        }
        #endregion
    }
}
