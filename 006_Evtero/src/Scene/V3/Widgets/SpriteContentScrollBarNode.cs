/*
 * Scroll bar that loads its sprite frame sheet by name from a content manager during
 * initialization, and exposes that name as a registered property.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V3.Widgets {
	public class SpriteContentScrollBarNode : SpriteRendererScrollBarNode {
		/// <summary>
		/// Built once for the class when the type initializes; it holds SpriteName plus everything
		/// AbstractScrollBarNode registers.
		/// </summary>
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
		public readonly IContentManager ContentManager;
		public string SpriteName;

		public override PropertyMap GetPropertyMap() {
			return PropertyMap;
		}

		protected static PropertyMap RegisterProperties(PropertyMap map) {
			map.Register<SpriteContentScrollBarNode, string>("SpriteName", (o, v) => o.SpriteName = v,
													o => o.SpriteName, null);
			return AbstractScrollBarNode.RegisterProperties(map);
		}

		public SpriteContentScrollBarNode(Game game, AbstractBarStrategy strategy, Direction direction,
								AbstractSpriteRenderer spriteRenderer, IContentManager manager) :
			base(game, strategy, direction, spriteRenderer) {
			ContentManager = manager;
		}

		protected override void OnInitialize() {
			base.OnInitialize();
			// SpriteName must be set before initialization; a null or empty name leaves the
			// renderer's sheet untouched.
			if (!string.IsNullOrEmpty(SpriteName)) {
				AbstractSpriteRenderer.SpriteFrameSheet = ContentManager.Load<SpriteFrameSheet>(SpriteName);
			}
		}
	}
}
