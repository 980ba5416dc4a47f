/*
 * Scroll bar drawn with a tiling renderer, adding the tile offset to the properties inherited from
 * the sprite-content bar.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V3.Widgets {
	public class TileScrollBarNode : SpriteContentScrollBarNode {
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap() {
			return PropertyMap;
		}

		protected static PropertyMap RegisterProperties(PropertyMap map) {
			// Unlike the integer properties of the other bars, this registration gives no default
			// value.
			map.Register<TileScrollBarNode, Vector2D>("Offset", (o, v) => o.SpriteRenderer.Offset = v,
										 o => o.SpriteRenderer.Offset);
			return SpriteContentScrollBarNode.RegisterProperties(map);
		}

		public TileScrollBarNode(Game game, AbstractBarStrategy strategy, Direction direction,
								IContentManager manager) :
			base(game, strategy, direction, new TileRenderer(), manager) {
		}

		public TileRenderer SpriteRenderer {
			// The constructor always supplies a TileRenderer, so this cast holds.
			get { return (TileRenderer) AbstractSpriteRenderer; }
		}
	}
}
