/*
 * Target view for an off-screen render target. Scissor and viewport rectangles pass through
 * unchanged, and the projection gets vertical scale -1, the opposite of the window framebuffer
 * view's 1.
 */
using Evtero.Graphics;

namespace Evtero.Internal.OpenGL
{
	public class OpenGlRenderTargetView : OpenGlAbstractTargetView
	{
		public OpenGlRenderTargetView(int frameBufferId, int width, int height) :
			base(frameBufferId, width, height)
		{
		}

		public override Rectangle ConvertScissor(Rectangle scissor)
		{
			return scissor;
		}

		public override Rectangle ConvertViewPort(ViewPort viewport)
		{
			return new Rectangle(viewport.Left, viewport.Top, viewport.Width, viewport.Height);
		}

		public override float VerticalScale { get { return -1.0f; } }
	}
}
