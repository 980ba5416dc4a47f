/*
 * Scroll bar that creates its own nine-patch renderer and hands it to the sprite-content base to
 * draw the bar.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V3.Widgets {
	public class NinePatchScrollBarNode : SpriteContentScrollBarNode {
		public NinePatchScrollBarNode(Game game, AbstractBarStrategy strategy, Direction direction,
		                              	IContentManager manager) :
			base(game, strategy, direction, new NinePatchRenderer(), manager) {
		}

		public NinePatchRenderer SpriteRenderer {
			// The cast holds because the constructor always passes a NinePatchRenderer.
			get { return (NinePatchRenderer) AbstractSpriteRenderer; }
		}
	}
}
