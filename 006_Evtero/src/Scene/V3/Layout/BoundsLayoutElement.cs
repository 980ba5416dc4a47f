/*
 * Layout element that takes its real size from an attached scene node's bounds, and moves the
 * transform origin to the node's position when the element rectangle changes.
 */
using Evtero.Layouts;

namespace Evtero.Scene.V3.Layout
{
    public class BoundsLayoutElement : FitterLayoutElement
    {
        public AbstractNode Node;

        protected override Size GetRealSize()
        {
            if (Node != null)
            {
                return Node.BoundingRect.Size;
            }
            // With no node attached, the real size is empty.
            return Evtero.Size.Empty;
        }

        protected override void OnElementRectChanged()
        {
            if (Node != null)
            {
                // The origin is set before the base handler runs.
                TransformModel.origin = Node.BoundingRect.Position;
            }
            base.OnElementRectChanged();
        }
    }
}
