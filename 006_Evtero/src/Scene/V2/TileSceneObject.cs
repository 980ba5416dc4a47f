/*
 * Builds a sprite scene object around a TileRenderer and loads its SpriteFrameSheet by name from
 * the content manager during initialization. The tile offset is exposed as the registered Offset
 * property, while the SpriteName entry feeds the load step.
 */
namespace Evtero.Scene.V2 
{
	using System;
	using Evtero.Components;
	using Evtero.Content;
	using Evtero.Events;
	using Evtero.Graphics;
	using Evtero.Renderers;
	using OpenTK;
	
	public class TileSceneObject : SpriteRendererSceneObject
	{
		public readonly IContentManager ContentManager;

		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<TileSceneObject, string>(
				name: "SpriteName",
				setter: (o, v) => o.SpriteName = v,
				getter: (o) => o.SpriteName
			);
			map.Register<TileSceneObject, Vector2D>(
				name: "Offset",
				setter: (o, v) => o.TileRenderer.Offset = v,
				getter: (o) => o.TileRenderer.Offset
			);
			return SpriteRendererSceneObject.RegisterProperties(map);
		}

		/// <summary>
		/// The base receives a fresh TileRenderer, which is what lets the TileRenderer property
		/// cast SpriteRenderer.
		/// </summary>
		public TileSceneObject(Game game, IContentManager manager) : base (game, new TileRenderer())
		{
			ContentManager = manager;
		}

		public string SpriteName;

		public TileRenderer TileRenderer
		{
			get
			{
				return (TileRenderer)SpriteRenderer;
			}
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			// An empty or null SpriteName leaves the renderer with no frame sheet assigned here.
			if (!String.IsNullOrEmpty(SpriteName))
			{
				SpriteRenderer.SpriteFrameSheet = ContentManager.Load<SpriteFrameSheet>(SpriteName);
			}
		}
	}
}
