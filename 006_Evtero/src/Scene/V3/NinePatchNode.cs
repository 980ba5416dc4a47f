/*
 * Draws a nine-patch sprite loaded by name. The node passes a nine-patch renderer to the sprite
 * renderer base and loads the named sprite frame sheet into it during initialization.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V3
{
	public class NinePatchNode : SpriteRendererNode
	{
		public readonly IContentManager ContentManager;
		public string SpriteName;

		/// <summary>
		/// The cast depends on SpriteRenderer being the nine-patch instance passed to the base
		/// constructor. If that instance were ever replaced with another renderer type, the cast
		/// would throw.
		/// </summary>
		public NinePatchRenderer NinePatchRenderer
		{
			get
			{
				return (NinePatchRenderer)SpriteRenderer;
			}
		}

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<NinePatchNode, string>("SpriteName", delegate(NinePatchNode o, string v)
			{
				o.SpriteName = v;
			}, (NinePatchNode o) => o.SpriteName);
			return SpriteRendererNode.RegisterProperties(map);
		}

		public NinePatchNode(Game game, IContentManager manager) : base(game, new NinePatchRenderer())
		{
			ContentManager = manager;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			if (!string.IsNullOrEmpty(SpriteName))
			{
				// An empty or null name skips the load and leaves any existing frame sheet on the
				// renderer.
				SpriteRenderer.SpriteFrameSheet = ContentManager.Load<SpriteFrameSheet>(SpriteName);
			}
		}
	}
}
