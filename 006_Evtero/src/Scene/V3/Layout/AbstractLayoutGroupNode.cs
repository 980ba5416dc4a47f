/*
 * Scene node that owns a layout group and keeps it sized to the node's own bounds. On each update,
 * when the group reports itself dirty, the node recomputes the layout before its children update.
 * Through ILayoutElementHolder the node can itself be placed as an element inside another group.
 */
using Evtero.Layouts;

namespace Evtero.Scene.V3.Layout
{
    public abstract class AbstractLayoutGroupNode : ContainerNode, ILayoutElementHolder
    {
        public readonly AbstractLayoutGroup AbstractLayoutGroup;

        protected AbstractLayoutGroupNode(Game game, AbstractLayoutGroup abstractLayoutGroup, int capacity = 0)
            : base(game, capacity)
        {
            AbstractLayoutGroup = abstractLayoutGroup;
        }

        /// <summary>
        /// Element info is refreshed before the rectangle is assigned, so the group lays out from
        /// current element data. The group then takes the node's BoundingRect position and size as
        /// its area.
        /// </summary>
        public void UpdateLayout()
        {
            AbstractLayoutGroup.UpdateElementInfo();
            AbstractLayoutGroup.SetElementRect(BoundingRect.Position, new SizeF(BoundingRect.Size));
        }

        public override void Update(GameTime time, Evtero.Models.TransformModel transformModel, Evtero.Models.AbstractModel[] customModels)
        {
            // Layout runs only when the group is dirty and runs before base.Update, so children
            // see the new layout in the same frame.
            if (AbstractLayoutGroup.Dirty)
            {
                UpdateLayout();
                AbstractLayoutGroup.Dirty = true;
            }
            base.Update(time, transformModel, customModels);
        }

        public ILayoutElement LayoutElementInterface
        {
            get { return AbstractLayoutGroup; }
        }
    }
}
