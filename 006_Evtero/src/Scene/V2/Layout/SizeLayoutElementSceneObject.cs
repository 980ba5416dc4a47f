/*
 * Layout element holder with no content whose sizes come only from properties. It exposes the
 * element's preferred size, real size and preferred-from-real flag, followed by the generic layout
 * element keys and the scene object keys.
 */
using Evtero.Components;
using Evtero.Layouts;

namespace Evtero.Scene.V2.Layout
{
    public class SizeLayoutElementSceneObject : LayoutElementSceneObject<SizeLayoutElement>
    {
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<SizeLayoutElementSceneObject, Size>
            (
                "PreferredSize",
                (o, v) => o.LayoutElement.PrefferedSize = v,
                o => o.LayoutElement.PrefferedSize
            );

            map.Register<SizeLayoutElementSceneObject, Size>
            (
                "RealSize",
                (o, v) => o.LayoutElement.RealSize = v,
                o => o.LayoutElement.RealSize
            );

            // The key is spelled PrefferedFromReal here, while the bounds holder uses
            // PreferredFromReal, so stored data must match each class's spelling.
            map.Register<SizeLayoutElementSceneObject, bool>
			(
				"PrefferedFromReal",
				(o, v) => o.LayoutElement.PrefferedFromReal = v,
				o => o.LayoutElement.PrefferedFromReal
			);

            return LayoutElementSceneObject<SizeLayoutElement>.RegisterProperties(map);
        }

        public SizeLayoutElementSceneObject(Game game)
            : base(game, new SizeLayoutElement())
        {
        }
    }
}
