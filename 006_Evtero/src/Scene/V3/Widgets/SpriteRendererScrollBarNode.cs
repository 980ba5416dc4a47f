/*
 * Scroll bar drawn by a sprite renderer supplied by the subclass. The renderer's thickness is
 * fixed at initialization, and its length follows the page size reported by the base bar.
 */
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V3.Widgets {
	public class SpriteRendererScrollBarNode : AbstractScrollBarNode {
		protected readonly AbstractSpriteRenderer AbstractSpriteRenderer;

		public SpriteRendererScrollBarNode(Game game, AbstractBarStrategy strategy,
									Direction direction, AbstractSpriteRenderer spriteRenderer): base(game, strategy, direction) {
			AbstractSpriteRenderer = spriteRenderer;
		}

		protected override void OnInitialize() {
			base.OnInitialize();
			if (Parent != null) {
				// A zero-sized bar takes its thickness from the parent; without a parent, the
				// renderer size is left as it is.
				Size size = BoundingRect.Size.IsZero ? Parent.BoundingRect.Size : BoundingRect.Size;
				switch (Direction) {
				case Direction.Horizontal:
					AbstractSpriteRenderer.Size.Height = size.Height;
					break;
				case Direction.Vertical:
					AbstractSpriteRenderer.Size.Width = size.Width;
					break;
				}
			}
		}

		protected override void OnValueChange(float position, int pageSize, int contentSize) {
			base.OnValueChange(position, pageSize, contentSize);
			switch (Direction) {
			case Direction.Horizontal:
				// Only the length along the bar's axis changes; for example, a horizontal bar with
				// page size 40 is drawn 40 wide.
				AbstractSpriteRenderer.Size.Width = pageSize;
				break;
			case Direction.Vertical:
				AbstractSpriteRenderer.Size.Height = pageSize;
				break;
			}
		}

		public override void Draw(GameTime time, RenderSupport renderSupport) {
			AbstractSpriteRenderer.Draw(
				TransformModel.worldPosition, TransformModel.origin,
			TransformModel.worldTransform, TransformModel.worldColor,
			renderSupport.QuadBatch);
		}
	}
}
