/*
 * Adds a framebuffer to a GL 2D texture so it can be rendered into. The framebuffer is created
 * lazily the first time RenderTargetView is read, with mip level 0 of the texture as its only
 * color attachment. It is deleted on context loss or disposal, after which the next read creates a
 * new one.
 */
using Evtero.Graphics;
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL
{
    internal class OpenGlRenderTarget2D:OpenGlTexture2D
    {
        private OpenGlRenderTargetView _renderTargetView;

        internal OpenGlRenderTargetView RenderTargetView
        {
            get
            {
                if (_renderTargetView == null)
                {
                    int frameBufferId;
                    GL.GenFramebuffers(1, out frameBufferId);
                    // The new framebuffer stays bound after the getter returns.
                    GL.BindFramebuffer(FramebufferTarget.Framebuffer, frameBufferId);
                    GL.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferSlot.ColorAttachment0, TextureTarget.Texture2D, TextureId, 0);

                    _renderTargetView = new OpenGlRenderTargetView(frameBufferId, Width, Height);

                }

                return _renderTargetView;
            }
        }

        public OpenGlRenderTarget2D(OpenGlAbstractGraphicsDevice device, SurfaceFormat format, MipmapArray mipmapArray, bool premultipliedAlpha)
            : base(device, format, mipmapArray, premultipliedAlpha)
        {
        }

        private void DeInit()
        {
            // Deletion is skipped when the object is already disposed, when the device status is
            // not Normal, or when no view has been created yet.
            if(!IsDisposed && GraphicsDevice.Status == GraphicsDeviceStatus.Normal && _renderTargetView != null)
            {
                int frameBufferId = _renderTargetView.FrameBufferId;
                GL.DeleteFramebuffers(1, ref frameBufferId);
                _renderTargetView = null;
            }
        }

        protected override void OnContextLost()
        {
            DeInit();
            base.OnContextLost();
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // DeInit checks IsDisposed, so it is called ahead of base.Dispose.
                DeInit();
            }
            base.Dispose(disposing);
        }
    }
}
