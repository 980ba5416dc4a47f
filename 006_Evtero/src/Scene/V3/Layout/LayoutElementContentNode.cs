/*
 * Base for layout element nodes that hold one content node of type T. It shares the node's
 * transform model with the layout element, so the element's placement moves the node. Subclasses
 * link the content to their element through SetContentInternal.
 */
using System;
using Evtero.Layouts;

namespace Evtero.Scene.V3.Layout
{
    public abstract class LayoutElementContentNode<T, U> : LayoutElementNode<U>, ILayoutElementContentHolder
        where T : AbstractNode
        where U : TransformLayoutElement
    {
        protected T Content;

        protected abstract void SetContentInternal(T content);

        protected LayoutElementContentNode(Game game, U layoutElement, int capacity = 0)
            : base(game, layoutElement, capacity)
        {
            // From here on, the element and this node write to the same transform model.
            LayoutElement.TransformModel = TransformModel;
        }

        public void SetContentAsChild(T content)
        {
            // A null content is rejected before any child is removed.
            if (content == null)
            {
                throw new InvalidOperationException();
            }
            // The previous content is removed and deinitialized before the new one is added. Then
            // SetContent hands the new content to the layout element.
            RemoveChild(Content, Evtero.Components.ComponentRemoveMode.Deinitialize);
            Content = content;
            AddChild(Content);
            SetContent(Content);
        }

        public void SetContent(AbstractNode node)
        {
            // The cast throws InvalidCastException if node is not a T.
            Content = (T)node;
            SetContentInternal(Content);
        }
    }
}
