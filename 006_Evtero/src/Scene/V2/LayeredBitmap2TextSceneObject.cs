/*
 * Text scene object whose line renderer draws several bitmap-font layers, two by default. Each
 * layer's font name is set through a property. When the object initializes, each non-empty name is
 * loaded as a BitmapGlyphMap into the matching layer. Deinitializing clears every layer.
 */
using System;
using Evtero.Components;
using Evtero.Content;
using Evtero.Renderers;
using Evtero.Text;

namespace Evtero.Scene.V2
{
    public class LayeredBitmap2TextSceneObject : TextRendererSceneObject
    {
        public readonly IContentManager ContentManager;
        /// <summary>
        /// One slot per layer; its length equals the layersCount given to the constructor.
        /// </summary>
        public readonly String[] FontNames;

        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            // FontName1 and FontName2 write slots 0 and 1 and only take effect at the next
            // OnInitialize.
            map.Register<LayeredBitmap2TextSceneObject, String>("FontName1", (o, v) => o.FontNames[0] = v, o => o.FontNames[0]);
            map.Register<LayeredBitmap2TextSceneObject, String>("FontName2", (o, v) => o.FontNames[1] = v, o => o.FontNames[1]);
            return TextRendererSceneObject.RegisterProperties(map);
        }

        public static readonly PropertyMap PropertyMap
            = RegisterProperties(new PropertyMap());

        public LayeredBitmap2TextSceneObject(Game game, IContentManager manager) : this(game, manager, 2) { }

        /// <summary>
        /// Lets subclasses choose a different layer count; both the renderer and FontNames are
        /// sized from it.
        /// </summary>
        protected LayeredBitmap2TextSceneObject(Game game, IContentManager manager, Int32 layersCount) :
            base(game, new LayeredTextLineRenderer(layersCount))
        {
            FontNames = new String[layersCount];
            ContentManager = manager;
        }

        public LayeredTextLineRenderer LayeredTextLineRenderer
        {
            get
            {
                // The cast is valid because the constructor always passes a
                // LayeredTextLineRenderer to the base class.
                return (LayeredTextLineRenderer)TextLineRenderer;
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            for (Int32 i = 0; i < FontNames.Length; i++)
            {
                // Null or empty names leave that layer unchanged.
                if (!String.IsNullOrEmpty(FontNames[i]))
                {
                    LayeredTextLineRenderer[i] = ContentManager.Load<BitmapGlyphMap>(FontNames[i]);
                }
            }
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();
            for (Int32 i = 0; i < FontNames.Length; i++)
            {
                // Every layer is cleared, including those that had no font name.
                LayeredTextLineRenderer[i] = null;
            }
        }
    }
}
