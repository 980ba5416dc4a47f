/*
 * Draws a nine-patch sprite. It passes a new NinePatchRenderer to the sprite base class and loads
 * the frame sheet named by SpriteName when initialized. SpriteName is exposed through a static
 * property map that also carries the base class's properties.
 */
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Components;
using Evtero.Renderers;
using Evtero.Models;

namespace Evtero.Scene.V2
{
	public class NinePatchSceneObject : SpriteRendererSceneObject
	{
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
		
		public readonly IContentManager ContentManager;
		
		// rendering properties
		public NinePatchRenderer NinePatchRenderer { get { return (NinePatchRenderer)SpriteRenderer; } }
		
		public string SpriteName;
		
		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}
		
		protected static new PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<NinePatchSceneObject, string>("SpriteName", 
            	(o, v) => o.SpriteName = v,
            	o => o.SpriteName);
			
			return SpriteRendererSceneObject.RegisterProperties(map);
		}

		public NinePatchSceneObject(Game game, IContentManager manager)
			: base(game, new NinePatchRenderer())
		{
			ContentManager = manager;
			
		}
		
		protected override void OnInitialize()
		{
			base.OnInitialize();
			// SpriteName is read only here, so changing it after initialization does not reload
			// the sheet.
			if (!string.IsNullOrEmpty(SpriteName)) SpriteRenderer.SpriteFrameSheet = ContentManager.Load<SpriteFrameSheet>(SpriteName);
		}
	}
}
