/*
 * Adds texture loading to a lit model node. Two string properties name a normal texture and a
 * specular/ambient-occlusion texture, and after the base node initializes, each named texture is
 * loaded through the content manager into the node's LightModel.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Models;

namespace Evtero.Scene.V3
{
    public class LightContentNode : LightModelNode
    {
        public readonly IContentManager ContentManager;

        // ReSharper disable once InconsistentNaming
        public string NormalTextureName;

        // ReSharper disable once InconsistentNaming
        public string SpecularAoTextureName;

        public override PropertyMap GetPropertyMap ()
        {
            return PropertyMap;
        }

        /// <summary>
        /// Registers the two texture name properties and then the LightModelNode properties, so one
        /// map covers both levels.
        /// </summary>
        protected static new PropertyMap RegisterProperties (PropertyMap map)
        {
            map.Register<LightContentNode, string> ("NormalName",
                (o, v) => o.NormalTextureName = v, o => o.NormalTextureName, null);
            map.Register<LightContentNode, string> ("SpecularAoName",
                (o, v) => o.SpecularAoTextureName = v, o => o.SpecularAoTextureName, null);
            return LightModelNode.RegisterProperties (map);
        }

        public static readonly PropertyMap PropertyMap = RegisterProperties (new PropertyMap ());

        public LightContentNode (Game game, IContentManager manager, int capacity = 0) : base (game, capacity)
        {
            ContentManager = manager;
        }

        /// <summary>
        /// Base initialization runs first, and the textures are assigned afterwards onto the
        /// LightModel that the base class created.
        /// </summary>
        protected override void OnInitialize ()
        {
            base.OnInitialize ();

            // A null or empty name skips the load and leaves the model's current texture as it is.
            if (!string.IsNullOrEmpty (NormalTextureName))
                LightModel.Normal = ContentManager.Load<Texture2D> (NormalTextureName);

            if (!string.IsNullOrEmpty (SpecularAoTextureName))
                LightModel.SpecularAo = ContentManager.Load<Texture2D> (SpecularAoTextureName);
        }
    }
}
