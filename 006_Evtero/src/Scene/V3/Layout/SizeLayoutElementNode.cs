/*
 * Puts a new SizeLayoutElement inside a scene node and exposes its preferred size, real size and
 * PrefferedFromReal flag as named properties in a static map shared by all instances.
 */
using Evtero.Components;
using Evtero.Layouts;
using OpenTK;

namespace Evtero.Scene.V3.Layout
{
    public class SizeLayoutElementNode : LayoutElementNode<SizeLayoutElement>
    {
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        /// <summary>
        /// Registers the three size properties and then chains to
        /// LayoutElementNode&lt;SizeLayoutElement&gt;.RegisterProperties, so the base element
        /// properties are in the same map. The "PrefferedFromReal" key keeps the element's own
        /// spelling.
        /// </summary>
        protected static new PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<SizeLayoutElementNode, Size>(
                "PreferredSize",
                (o, v) => o.LayoutElement.PrefferedSize = v,
                o => o.LayoutElement.PrefferedSize, default(Size));

            map.Register<SizeLayoutElementNode, Size>(
                "RealSize",
                (o, v) => o.LayoutElement.RealSize = v,
                o => o.LayoutElement.RealSize, default(Size));

            map.Register<SizeLayoutElementNode, bool>(
                "PrefferedFromReal",
                (o, v) => o.LayoutElement.PrefferedFromReal = v,
                o => o.LayoutElement.PrefferedFromReal,
                false);

            return LayoutElementNode<SizeLayoutElement>.RegisterProperties(map);
        }

        public SizeLayoutElementNode(Game game, int capacity = 0) : base(game, new SizeLayoutElement(), capacity)
        {
        }
    }
}
