/*
 * Layout element node that wraps a single content node in a BoundsLayoutElement, so the content's
 * bounds drive its size inside a layout group. Its static property map exposes the element's
 * preferred size, stretch and alignment settings. It then chains to the base layout element node's
 * map, which adds the minimum size, free-space and ignore properties and the common node
 * properties.
 */
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Models;
using Evtero.Renderers;

namespace Evtero.Scene.V3.Layout
{
    public class BoundsLayoutElementNode : LayoutElementContentNode<AbstractNode, BoundsLayoutElement>
    {
        /// <summary>
        /// The map is built once for this class when the type is initialized, and every instance
        /// returns the same map.
        /// </summary>
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override Evtero.Components.PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        protected static Evtero.Components.PropertyMap RegisterProperties(Evtero.Components.PropertyMap map)
        {
            // Each registration forwards the named property to the wrapped element; where a last
            // argument is given, it is the registered default. PreferredFromReal defaults to true,
            // StretchMode to None, StretchDirection to Both, and both alignments to None.
            map.Register<BoundsLayoutElementNode, Size>("PreferredSize",
                (o, v) => o.LayoutElement.PrefferedSize = v,
                o => o.LayoutElement.PrefferedSize);
            map.Register<BoundsLayoutElementNode, bool>("PreferredFromReal",
                (o, v) => o.LayoutElement.PrefferedFromReal = v,
                o => o.LayoutElement.PrefferedFromReal,
                true);
            map.Register<BoundsLayoutElementNode, StretchMode>("StretchMode",
                (o, v) => o.LayoutElement.StretchMode = v,
                o => o.LayoutElement.StretchMode,
                StretchMode.None);
            map.Register<BoundsLayoutElementNode, StretchDirection>("StretchDirection",
                (o, v) => o.LayoutElement.StretchDirection = v,
                o => o.LayoutElement.StretchDirection,
                StretchDirection.Both);
            map.Register<BoundsLayoutElementNode, HAlignment>("HAlignment",
                (o, v) => o.LayoutElement.HAlignment = v,
                o => o.LayoutElement.HAlignment,
                HAlignment.None);
            map.Register<BoundsLayoutElementNode, VAlignment>("VAlignment",
                (o, v) => o.LayoutElement.VAlignment = v,
                o => o.LayoutElement.VAlignment,
                VAlignment.None);
            // Chaining here adds MinSize, FreeSpacePart, MinimumFromPref and Ignore to this same
            // map.
            return LayoutElementNode<BoundsLayoutElement>.RegisterProperties(map);
        }

        public BoundsLayoutElementNode(Game game, int capacity = 0)
            : base(game, new BoundsLayoutElement(), capacity)
        {

        }

        /// <summary>
        /// Attaching the content lets the element read that node's bounds as its real size and
        /// position.
        /// </summary>
        protected override void SetContentInternal(AbstractNode content)
        {
            LayoutElement.Node = content;
        }
    }
}
