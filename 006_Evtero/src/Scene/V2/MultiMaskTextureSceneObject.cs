/*
 * Multi-mask object whose mask texture is loaded by name through an IContentManager when it
 * initializes and released when it deinitializes.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;

namespace Evtero.Scene.V2
{
    public class MultiMaskTextureSceneObject : MultiMaskModelSceneObject
    {
        public readonly IContentManager ContentManager;
        /// <summary>
        /// Read only in OnInitialize, so it must be set before initialization.
        /// </summary>
        public string TextureName;

        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        protected static new PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<MultiMaskTextureSceneObject, string>("TextureName", (o, v) => o.TextureName = v, o => o.TextureName);
            return MultiMaskModelSceneObject.RegisterProperties(map);
        }

        public static readonly new PropertyMap PropertyMap
            = RegisterProperties(new PropertyMap());

        public MultiMaskTextureSceneObject(Game game, IContentManager manager) : base(game)
        {
            ContentManager = manager;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // A null or empty name leaves MaskTexture unchanged.
            if (!string.IsNullOrEmpty(TextureName))
            {
                MaskModel.MaskTexture = ContentManager.Load<Texture2D>(TextureName);
            }
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();
            // Clears the reference on every deinitialize, even if no texture was loaded.
            MaskModel.MaskTexture = null;
        }
    }
}
