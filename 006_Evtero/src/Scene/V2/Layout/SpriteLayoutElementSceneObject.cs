/*
 * Holder whose content is a sprite renderer scene object, which it hands to the sprite layout
 * element for measuring.
 */
using Evtero.Layouts;

namespace Evtero.Scene.V2.Layout
{
	public class SpriteLayoutElementSceneObject : LayoutElementContentSceneObject<SpriteRendererSceneObject, SpriteLayoutElement>
	{
		public SpriteLayoutElementSceneObject(Game game) : base(game, new SpriteLayoutElement())
		{
		}

        protected override void SetContentInternal(SpriteRendererSceneObject content)
        {
            LayoutElement.SpriteRendererSceneObject = content;
        }
	}
}
