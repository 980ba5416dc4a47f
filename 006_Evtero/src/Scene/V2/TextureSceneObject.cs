/*
 * Loads a Texture2D by name through the injected content manager into the inherited
 * TextureRenderer when the object initializes, and drops the reference when it deinitializes.
 * TextureName is a registered property, so it must be set before initialization to take effect.
 */
namespace Evtero.Scene.V2
{
	using System;
	using Evtero.Components;
	using Evtero.Content;
	using Evtero.Events;
	using Evtero.Graphics;
	using Evtero.Renderers;

	public class TextureSceneObject : TextureRendererSceneObject
	{
		public readonly IContentManager ContentManager;

		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<TextureSceneObject, string>(
				name: "TextureName",
				setter: (o, v) => o.TextureName = v,
				getter: (o) => o.TextureName
			);
			return TextureRendererSceneObject.RegisterProperties(map);
		}

		public TextureSceneObject(Game game, IContentManager manager) : base(game)
		{
			ContentManager = manager;
		}

		public string TextureName;

		protected override void OnInitialize() 
		{
			base.OnInitialize();
			// A null or empty name skips loading and leaves whatever texture the renderer already
			// holds.
			if (!String.IsNullOrEmpty(TextureName))
			{
				TextureRenderer.Texture = ContentManager.Load<Texture2D>(TextureName);
			}
		}

		protected override void OnDeinitialize()
		{
			base.OnDeinitialize();
			// Only the reference is cleared here; the texture is not disposed by this method.
			TextureRenderer.Texture = null;
		}
	}
}
