using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;

namespace Evtero.Scene.V2 {
    /// <summary>
    ///     SceneObject which has mask model and masking texture. Masking texture is loaded in OnInitialize and unloaded on OnDeinitialize.
    /// </summary>
    public class MaskTextureSceneObject : MaskModelSceneObject {
        /// <summary>
        /// Supplied by the constructor; it is the manager that loads the mask texture.
        /// </summary>
        public readonly IContentManager ContentManager;
        public string TextureName;


        /// <summary>
        ///     Default mask texture scene object's property map. Put operators for properties here.
        /// </summary>
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap() {
            return PropertyMap;
        }

        protected static PropertyMap RegisterProperties(PropertyMap map) {
            #region TextureName Property

            map.Register<MaskTextureSceneObject, string>(
                "TextureName",
                (o, v) => o.TextureName = v,
                o => o.TextureName,
                null);

            #endregion

            return MaskModelSceneObject.RegisterProperties(map);
        }

        /// <summary>
        ///     Constructs new mask texture scene object.
        /// </summary>
        /// <param name="game">Game which will update and render this object.</param>
        public MaskTextureSceneObject(Game game, IContentManager manager)
            : base(game) {
            ContentManager = manager;
        }

        /// <summary>
        /// The texture is loaded only when a name is set at initialization; changing TextureName
        /// afterwards has no effect until the object is reinitialized.
        /// </summary>
        protected override void OnInitialize() {
            base.OnInitialize();

            if (!string.IsNullOrEmpty(TextureName))
                MaskModel.MaskTexture = ContentManager.Load<Texture2D>(TextureName);
        }

        protected override void OnDeinitialize() {
            base.OnDeinitialize();

            // Only clears the reference; nothing here unloads the texture from ContentManager.
            MaskModel.MaskTexture = null;
        }
    }
}
