/*
 * A layout element node whose content is a TextRendererNode. Setting the content passes that
 * node's TextLineRenderer to the TextLayoutElement created in the constructor.
 */
using Evtero.Layouts;

namespace Evtero.Scene.V3.Layout
{
    public class TextLayoutElementNode : LayoutElementContentNode<TextRendererNode, TextLayoutElement>
    {
        public TextLayoutElementNode(Game game, int capacity = 0)
            : base(game, new TextLayoutElement(), capacity)
        {
        }
        
        protected override void SetContentInternal(TextRendererNode content)
        {
            LayoutElement.TextLineRenderer = content.TextLineRenderer;
        }
    }
}
