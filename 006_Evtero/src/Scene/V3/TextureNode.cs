/*
 * Loads a texture by name through the content manager when the node initializes, and drops the
 * renderer's reference when it deinitializes. TextureName is readable and writable through the
 * property map.
 */
using System;

using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Renderers;

namespace Evtero.Scene.V3
{
    public class TextureNode : TextureRendererNode
    {
		public static readonly PropertyMap PropertyMap =
			RegisterProperties(new PropertyMap());
		public override PropertyMap GetPropertyMap () { return PropertyMap; }
		protected static new PropertyMap RegisterProperties (PropertyMap map) {
            map.Register<TextureNode, string>("TextureName",
                                              (o, v) => o.TextureName = v,
                                              o => o.TextureName);

			return TextureRendererNode.RegisterProperties(map);
		}

		public readonly IContentManager ContentManager;
        public string TextureName;

		public TextureNode (Game game, IContentManager manager)
			: base (game) { ContentManager = manager; }

		protected override void OnInitialize()
		{
			base.OnInitialize ();
            // TextureName is read only here, so changing it later has no effect until the node
            // initializes again; a null or empty name leaves the current texture in place.
            if (!String.IsNullOrEmpty(TextureName))
                TextureRenderer.Texture = ContentManager.Load<Texture2D>(TextureName);
        }

		protected override void OnDeinitialize()
		{
			base.OnDeinitialize ();
            // Clears the reference only; nothing here disposes the texture.
            TextureRenderer.Texture = null;
        }
    }
}
