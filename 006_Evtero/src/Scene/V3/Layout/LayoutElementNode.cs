/*
 * Base scene node that holds one layout element and exposes it through ILayoutElementHolder, so
 * the node can be added to a layout group. A static property map exposes the element's minimum
 * size, free-space share, minimum-from-preferred flag and ignore flag, then chains to the common
 * node properties.
 */
using Evtero.Components;
using Evtero.Layouts;

namespace Evtero.Scene.V3.Layout
{
    public abstract class LayoutElementNode<U> : ContainerNode, ILayoutElementHolder where U : LayoutElement
    {
        public readonly U LayoutElement;

        /// <summary>
        /// As a static field of a generic class, this gives one map per closed type U. Each map is
        /// built when that type is first initialized.
        /// </summary>
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap()
        {
            return LayoutElementNode<U>.PropertyMap;
        }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<LayoutElementNode<U>, Size>("MinSize",
                (o, v) => o.LayoutElement.MinimumSize = v,
                o => o.LayoutElement.MinimumSize);
            map.Register<LayoutElementNode<U>, Size>("FreeSpacePart",
                (o, v) => o.LayoutElement.FreeSpacePart = v,
                o => o.LayoutElement.FreeSpacePart);
            // MinimumFromPref is the only one of these four registered with a default, true.
            map.Register<LayoutElementNode<U>, bool>("MinimumFromPref",
                (o, v) => o.LayoutElement.MinimumFromPreffered = v,
                o => o.LayoutElement.MinimumFromPreffered, true);
            map.Register<LayoutElementNode<U>, bool>("Ignore",
                (o, v) => o.LayoutElement.Ignore = v,
                o => o.LayoutElement.Ignore);
            return AbstractNode.RegisterProperties(map);
        }

        protected LayoutElementNode(Game game, U layoutElement, int capacity = 0)
            : base(game, capacity)
        {
            LayoutElement = layoutElement;
        }

        public ILayoutElement LayoutElementInterface
        {
            get { return LayoutElement; }
        }
    }
}
