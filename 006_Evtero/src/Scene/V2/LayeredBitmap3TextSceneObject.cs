/*
 * Three-layer variant of the layered bitmap text object that adds a FontName3 property for the
 * third layer.
 */
using System;
using Evtero.Components;
using Evtero.Content;

namespace Evtero.Scene.V2
{
    public class LayeredBitmap3TextSceneObject : LayeredBitmap2TextSceneObject
    {
        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        /// <summary>
        /// Registers FontName3 for slot 2 and then chains to the two-layer registration, so
        /// FontName1 and FontName2 are also present.
        /// </summary>
        protected static new PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<LayeredBitmap3TextSceneObject, String>("FontName3", (o, v) => o.FontNames[2] = v, o => o.FontNames[2]);
            return LayeredBitmap2TextSceneObject.RegisterProperties(map);
        }

        public static readonly new PropertyMap PropertyMap
            = RegisterProperties(new PropertyMap());

        /// <summary>
        /// Passing 3 sizes FontNames and the renderer so that slot 2 exists.
        /// </summary>
        public LayeredBitmap3TextSceneObject(Game game, IContentManager manager) : base(game, manager, 3) { }
    }
}
