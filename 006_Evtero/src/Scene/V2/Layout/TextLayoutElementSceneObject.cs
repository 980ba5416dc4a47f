/*
 * Holder whose content is a text renderer scene object, handed to the text layout element for
 * measuring and sizing.
 */
using Evtero.Layouts;

namespace Evtero.Scene.V2.Layout
{
    public class TextLayoutElementSceneObject : LayoutElementContentSceneObject<TextRendererSceneObject, TextLayoutElement>
	{
		public TextLayoutElementSceneObject(Game game) : base(game, new TextLayoutElement())
		{
		}

        protected override void SetContentInternal(TextRendererSceneObject content)
        {
            LayoutElement.TextRendererSceneObject = content;
        }
	}
}
