/*
 * Scroll bar drawn with a plain sprite renderer, adding stretch mode and stretch direction to the
 * properties inherited from the sprite-content bar.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V3.Widgets {
	public class SpriteScrollBarNode : SpriteContentScrollBarNode {
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap() {
			return PropertyMap;
		}

		protected static PropertyMap RegisterProperties(PropertyMap map) {
			// Both enums are stored as integers and cast on each get and set, with 0 as the
			// registered default.
			map.Register<SpriteScrollBarNode, int>("StretchMode",
			                                       (o, v) => o.SpriteRenderer.StretchMode = (StretchMode) v,
			                                       o => (int) o.SpriteRenderer.StretchMode, 0);
			map.Register<SpriteScrollBarNode, int>("StretchDirection",
			                                       (o, v) => o.SpriteRenderer.StretchDirection = (StretchDirection) v,
			                                       o => (int) o.SpriteRenderer.StretchDirection, 0);
			// Parent registrations are added after this class's own, into the same map.
			return SpriteContentScrollBarNode.RegisterProperties(map);
		}

		public SpriteScrollBarNode(Game game, AbstractBarStrategy strategy, Direction direction,
									IContentManager manager) :
			base(game, strategy, direction, new SpriteRenderer(), manager) {
		}

		public SpriteRenderer SpriteRenderer {
			// The constructor always supplies a SpriteRenderer, so this cast holds.
			get { return (SpriteRenderer) AbstractSpriteRenderer; }
		}
	}
}
