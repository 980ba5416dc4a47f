/*
 * Feeds an occlusion texture, loaded by name, into the light map renderer that the base node
 * drives.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;

namespace Evtero.Scene.V3
{
    public class LightMapNode : LightMapRendererNode
    {
        public readonly IContentManager ContentManager;
        public string OcclusionName;

        public override PropertyMap GetPropertyMap ()
        {
            return PropertyMap;
        }
        protected static new PropertyMap RegisterProperties (PropertyMap map)
        {
            map.Register<LightMapNode, string> ("OcclusionName",
                (o, v) => o.OcclusionName = v, o => o.OcclusionName, null);
            return LightMapRendererNode.RegisterProperties (map);
        }

        public static readonly PropertyMap PropertyMap = RegisterProperties (new PropertyMap ());

        public LightMapNode (Game game, IContentManager contentManager)
            : base (game)
        {
            ContentManager = contentManager;
        }

        /// <summary>
        /// The texture is assigned before base.OnInitialize, which marshals the renderer's
        /// Initialize, so the renderer already holds its texture when that call runs. Unlike the
        /// other nodes here, the name is passed to Load without an empty check.
        /// </summary>
        protected override void OnInitialize ()
        {
            LightMapRenderer.Texture = ContentManager.Load<Texture2D> (OcclusionName);
            base.OnInitialize ();
        }
    }
}
