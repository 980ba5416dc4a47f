using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Text;

namespace Evtero.Scene.V2 {
    /// <summary>
    ///     SceneObject which draws BitmapGlyphMap text.
    ///     BitmapGlyphMap asset is loaded in OnInitialize and unloaded at OnDeinitialize.
    /// </summary>
    public class MultilineBitmapTextSceneObject : MultilineTextRendererSceneObject {
        /// <summary>
        /// Supplied by the constructor; it is the manager that loads the glyph map.
        /// </summary>
        public readonly IContentManager ContentManager;
        public string FontName;

        /// <summary>
        ///     Default multiline bitmap text scene object's property map. Put operators for properties here.
        /// </summary>
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap() {
            return PropertyMap;
        }

        protected static PropertyMap RegisterProperties(PropertyMap map) {
            #region FontName Property

            map.Register<MultilineBitmapTextSceneObject, string>(
                "FontName",
                (o, v) => o.FontName = v,
                o => o.FontName,
                null);

            #endregion

            return MultilineTextRendererSceneObject.RegisterProperties(map);
        }

        /// <summary>
        ///     Constructs new multiline bitmap text scene object.
        /// </summary>
        /// <param name="game">Game which will update and render this object.</param>
        public MultilineBitmapTextSceneObject(Game game, IContentManager manager)
            : base(game) {
            ContentManager = manager;
        }

        /// <summary>
        /// The font is loaded only when FontName is set at initialization; with no name, GlyphMap
        /// keeps whatever it held before.
        /// </summary>
        protected override void OnInitialize() {
            base.OnInitialize();

            if (!string.IsNullOrEmpty(FontName))
                TextRenderer.GlyphMap = ContentManager.Load<BitmapGlyphMap>(FontName);
        }

        protected override void OnDeinitialize() {
            base.OnDeinitialize();

            // Only the reference is dropped; the asset stays with ContentManager.
            TextRenderer.GlyphMap = null;
        }
    }
}
