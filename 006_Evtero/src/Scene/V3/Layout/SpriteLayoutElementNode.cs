/*
 * A layout element node whose content is a SpriteRendererNode. Setting the content hands that
 * node's SpriteRenderer to the SpriteLayoutElement created in the constructor.
 */
using Evtero.Components;
using Evtero.Layouts;

namespace Evtero.Scene.V3.Layout
{
    public class SpriteLayoutElementNode : LayoutElementContentNode<SpriteRendererNode, SpriteLayoutElement>
    {
        public SpriteLayoutElementNode(Game game, int capacity = 0)
            : base(game, new SpriteLayoutElement(), capacity)
        {
        }

        protected override void SetContentInternal(SpriteRendererNode content)
        {
            LayoutElement.SpriteRenderer = content.SpriteRenderer;
        }
    }
}
