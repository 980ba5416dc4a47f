/*
 * Render target type with no behaviour of its own; all texture handling, none of which does
 * anything, comes from NullTexture2D.
 */
namespace Evtero.Graphics.NullGraphics
{
    public class NullRenderTarget2D : NullTexture2D
    {
        #region Constructors

        public NullRenderTarget2D(IGraphicsDevice device, SurfaceFormat format, MipmapArray mipmapArray,
            bool premultipliedAlpha) :
            base(device, format, mipmapArray, premultipliedAlpha)
        {
        }
        #endregion
    }
}
