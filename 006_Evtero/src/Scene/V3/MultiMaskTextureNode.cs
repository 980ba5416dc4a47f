/*
 * Loads the mask texture for a multi-mask node by name during initialization and clears it on
 * deinitialization.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;

namespace Evtero.Scene.V3
{
    public class MultiMaskTextureNode : MultiMaskModelNode
    {
        public readonly IContentManager ContentManager;

        public string TextureName;

        public override PropertyMap GetPropertyMap ()
        {
            return PropertyMap;
        }

        protected static new PropertyMap RegisterProperties (PropertyMap map)
        {
            map.Register<MultiMaskTextureNode, string> ("TextureName",
                (o, v) => o.TextureName = v, o => o.TextureName, null);
            return MultiMaskModelNode.RegisterProperties (map);
        }

        public static readonly PropertyMap PropertyMap = RegisterProperties (new PropertyMap ());

        public MultiMaskTextureNode (Game game, IContentManager manager, int capacity = 0)
            : base (game, capacity)
        {
            ContentManager = manager;
        }

        /// <summary>
        /// The texture is set after base initialization, which has already flagged the mask dirty.
        /// A null or empty name leaves the mask texture unset.
        /// </summary>
        protected override void OnInitialize ()
        {
            base.OnInitialize ();

            if (!string.IsNullOrEmpty (TextureName))
                MaskModel.MaskTexture = ContentManager.Load<Texture2D> (TextureName);
        }

        /// <summary>
        /// Clearing the texture after deinitialization keeps the mask from holding on to the loaded
        /// texture.
        /// </summary>
        protected override void OnDeinitialize ()
        {
            base.OnDeinitialize ();

            MaskModel.MaskTexture = null;
        }
    }
}
