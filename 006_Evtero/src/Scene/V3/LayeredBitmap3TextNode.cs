/*
 * Extends the two-layer bitmap text node to three layers. It adds a FontName3 property for the
 * third slot and inherits the loading and clearing of glyph maps unchanged.
 */
using Evtero.Components;
using Evtero.Content;

namespace Evtero.Scene.V3
{
    public class LayeredBitmap3TextNode : LayeredBitmap2TextNode
    {
        public override PropertyMap GetPropertyMap ()
        {
            return PropertyMap;
        }

        /// <summary>
        /// Registers FontName3 at index 2 and then calls the two-layer registration, so this map
        /// holds all three font names plus the inherited text properties.
        /// </summary>
        protected static new PropertyMap RegisterProperties (PropertyMap map)
        {
            map.Register<LayeredBitmap3TextNode, string> ("FontName3",
                (o, v) => o.FontNames[2] = v, o => o.FontNames[2], null);
            return LayeredBitmap2TextNode.RegisterProperties (map);
        }

        public static readonly PropertyMap PropertyMap = RegisterProperties (new PropertyMap ());

        /// <summary>
        /// Passing 3 sizes both FontNames and the renderer for three layers, which FontName3's
        /// index 2 relies on.
        /// </summary>
        public LayeredBitmap3TextNode (Game game, IContentManager manager) : base (game, manager, 3)
        {
        }


    }
}
