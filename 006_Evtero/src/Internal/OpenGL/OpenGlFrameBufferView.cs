/*
 * Target view for the game view's own framebuffer, whose origin is at the bottom left. Rectangles
 * are flipped vertically, e.g. Height 600, Top 100 and height 50 give Y 450, and the projection
 * keeps scale 1.
 */
using Evtero.Graphics;

namespace Evtero.Internal.OpenGL
{
	public class OpenGlFrameBufferView : OpenGlAbstractTargetView
	{
		public OpenGlFrameBufferView(int frameBufferId, int width, int height) :
			base(frameBufferId, width, height)
		{
		}

		public override Rectangle ConvertScissor(Rectangle scissor)
		{
			return new Rectangle(scissor.Left, Height - scissor.Top - scissor.Height, scissor.Width, scissor.Height);
		}

		public override Rectangle ConvertViewPort(ViewPort viewport)
		{
			return new Rectangle(viewport.Left, Height - viewport.Top - viewport.Height, viewport.Width, viewport.Height);
		}

		public override float VerticalScale { get { return 1.0f; } }
	}
}
