/*
 * Builds a sprite renderer node around a TileRenderer. On initialize, it loads the named sprite
 * frame sheet into that renderer, and it exposes the tile offset by name. SpriteName is read only
 * during initialize.
 */
using System;
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Renderers;

namespace Evtero.Scene.V3
{
	public class TileNode : SpriteRendererNode
	{
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
        public override PropertyMap GetPropertyMap () { return PropertyMap; }
		protected static new PropertyMap RegisterProperties (PropertyMap map) {
			map.Register<TileNode, string>("SpriteName",
                (o,v)=>o.SpriteName = v,
                o=>o.SpriteName);

			// Offset is forwarded straight to the tile renderer, reached through the cast property
			// below.
			map.Register<TileNode, Vector2D>("Offset",
                (o,v)=>o.TileRenderer.Offset = v,
                o=>o.TileRenderer.Offset);


			return SpriteRendererNode.RegisterProperties(map);
		}

        public readonly IContentManager ContentManager; 
        public string SpriteName;

        public TileNode (Game game, IContentManager manager) : base (game, new TileRenderer()) {
            ContentManager = manager;
        }

        /// <summary>
        /// This cast relies on the constructor having passed a TileRenderer to the base class.
        /// </summary>
        public TileRenderer TileRenderer { get { return (TileRenderer)SpriteRenderer; } }

        protected override void OnInitialize()
        {
            base.OnInitialize ();
            // A null or empty name skips loading and keeps any sheet already assigned.
            if (!String.IsNullOrEmpty(SpriteName)) {
                SpriteRenderer.SpriteFrameSheet =
                    ContentManager.Load<SpriteFrameSheet>(SpriteName);
            }
        }
    }
}
