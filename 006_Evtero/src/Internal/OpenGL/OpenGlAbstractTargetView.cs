/*
 * Base for GL drawing targets. It holds the framebuffer object id and pixel size and exposes them
 * as a new TargetDescription on each read. Each subclass supplies scissor and viewport conversion
 * and the projection's vertical scale.
 */
using Evtero.Graphics;

namespace Evtero.Internal.OpenGL
{
	public abstract class OpenGlAbstractTargetView : ITargetView
	{
		public readonly int FrameBufferId;
		public readonly int Width;
		public readonly int Height;

		protected OpenGlAbstractTargetView(int frameBufferId, int width, int height)
		{
			FrameBufferId = frameBufferId;
			Width = width;
			Height = height;
		}

		public abstract Rectangle ConvertScissor(Rectangle scissor);
		public abstract Rectangle ConvertViewPort(ViewPort viewport);

		public TargetDescription Description
		{
			get
			{
				return new TargetDescription
					{
						Width = Width,
						Height = Height
					};
			}
		}

		public abstract float VerticalScale { get; }
	}
}
