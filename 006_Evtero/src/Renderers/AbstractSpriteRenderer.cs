/*
 * Base for sprite renderers that draw one frame of a frame sheet into a sized, aligned box through
 * a quad batch.
 */
using Evtero.Graphics;
using Evtero.Graphics.Batching;

namespace Evtero.Renderers
{
	public abstract class AbstractSpriteRenderer
	{
		public SpriteFrameSheet SpriteFrameSheet;
		public int Frame;

		public VAlignment VerticalAlignment;
		public HAlignment HorizontalAlignment;
		public Size Size;

		public abstract void Draw(Vector2D position, Vector2D origin,
			Matrix2D transform, Color color, IQuadBatch quadBatch);
	}
}
