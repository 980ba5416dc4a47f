/*
 * Drives a text renderer with one bitmap glyph map per layer, loading each map by name when the
 * node initializes. Two string properties fill the font name array, OnInitialize turns each
 * non-empty name into a loaded BitmapGlyphMap, and OnDeinitialize clears every layer again.
 * Subclasses pick a different layer count through the protected constructor.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Renderers;
using Evtero.Scene.V3;
using Evtero.Text;

namespace Evtero.Scene.V3
{
    public class LayeredBitmap2TextNode : TextRendererNode
    {
        public readonly IContentManager ContentManager;
        /// <summary>
        /// One name per renderer layer, indexed like the renderer's layers. Null or empty entries
        /// leave that layer unloaded.
        /// </summary>
        public readonly string[] FontNames;

        public override PropertyMap GetPropertyMap ()
        {
            return PropertyMap;
        }

        /// <summary>
        /// Adds this level's properties, then delegates to the base chain so the map also holds
        /// every inherited property. FontName1 and FontName2 read and write slots 0 and 1, so an
        /// instance with fewer than two layers would throw on them.
        /// </summary>
        protected static PropertyMap RegisterProperties (PropertyMap map)
        {
            map.Register<LayeredBitmap2TextNode, string> ("FontName1",
                (o, v) => o.FontNames[0] = v, o => o.FontNames[0], null);
            map.Register<LayeredBitmap2TextNode, string> ("FontName2",
                (o, v) => o.FontNames[1] = v, o => o.FontNames[1], null);
            return TextRendererNode.RegisterProperties (map);
        }

        public static readonly PropertyMap PropertyMap = RegisterProperties (new PropertyMap ());

        public LayeredBitmap2TextNode (Game game, IContentManager manager) : this (game, manager, 2)
        {
        }

        /// <summary>
        /// The array length and the renderer's layer count come from the same argument, so index a
        /// in FontNames always matches layer a.
        /// </summary>
        protected LayeredBitmap2TextNode (Game game, IContentManager manager, int layersCount)
            : base (game, new LayeredTextLineRenderer (layersCount))
        {
            FontNames = new string[layersCount];

            ContentManager = manager;
        }

        public LayeredTextLineRenderer LayeredTextLineRenderer
        { get { return (LayeredTextLineRenderer)TextLineRenderer; } }

        protected override void OnInitialize ()
        {
            base.OnInitialize ();

            // Names are read here rather than at construction, so property values set between
            // construction and initialization take effect.
            for (int a = 0; a < FontNames.Length; ++a)
                if (!string.IsNullOrEmpty (FontNames[a]))
                    LayeredTextLineRenderer[a] =
                        ContentManager.Load<BitmapGlyphMap> (FontNames[a]);
        }

        protected override void OnDeinitialize ()
        {
            base.OnDeinitialize ();

            // All layers are cleared, including ones that were never loaded, so none keeps a
            // reference to a glyph map after deinitialization.
            for (int a = 0; a < FontNames.Length; ++a)
                LayeredTextLineRenderer[a] =
                        null;
        }
    }
}
