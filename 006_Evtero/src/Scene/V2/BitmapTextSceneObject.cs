/*
 * Draws one line of text with a TextLineRenderer whose bitmap glyph map is loaded by name from the
 * injected content manager. FontName is set, usually through the property map, before
 * initialization; OnInitialize loads the map only when a name is present, and OnDeinitialize
 * detaches it again.
 */
using Evtero.Content;
using Evtero.Renderers;
using Evtero.Text;
using Evtero.Components;
namespace Evtero.Scene.V2
{
    public class BitmapTextSceneObject : TextRendererSceneObject
    {
        public readonly IContentManager ContentManager;
        public string FontName;
        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }
        /// <summary>
        /// Built once for the type and hidden with new, so GetPropertyMap hands out this map, which
        /// holds FontName followed by the entries TextRendererSceneObject registers.
        /// </summary>
        public static new readonly PropertyMap PropertyMap
            = RegisterProperties(new PropertyMap());
        protected static new PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<BitmapTextSceneObject, string>("FontName",
                                                       (o, v) => o.FontName = v,
                                                         o => o.FontName);
            return TextRendererSceneObject.RegisterProperties(map);
        }
        #region lifecycle
        public BitmapTextSceneObject(Game game, IContentManager manager)
            : base(game, new TextLineRenderer())
        {
            ContentManager = manager;
        }
        #endregion
        public TextLineRenderer NormalTextLineRenderer
        {
            get
            {
                // The cast matches the renderer this class's constructor passes to the base, a new
                // TextLineRenderer.
                return (TextLineRenderer)TextLineRenderer;
            }
        }
        #region initialization
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // With a null or empty FontName nothing is loaded and the renderer keeps whatever
            // glyph map it already had.
            if (!string.IsNullOrEmpty(FontName))
            {
                NormalTextLineRenderer.GlyphMap = ContentManager.Load<BitmapGlyphMap>(FontName);
            }
        }
        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();
            // Cleared after the base teardown, so a later OnInitialize assigns a freshly loaded
            // map.
            NormalTextLineRenderer.GlyphMap = null;
        }
        #endregion
    }
}
