/*
 * Layout element sized by a sprite renderer scene object. Its preferred size is the current
 * frame's dimension, or empty when there is no sheet, and each rect change writes the new size
 * back into the renderer's bounding rect.
 */
using Evtero.Graphics;
using Evtero.Layouts;
using Evtero.Renderers;

namespace Evtero.Scene.V2.Layout
{
	public class SpriteLayoutElement : TransformLayoutElement
	{
		public SpriteRendererSceneObject SpriteRendererSceneObject;

	    protected override Size GetPrefferedSize()
	    {
	        AbstractSpriteRenderer logic = SpriteRendererSceneObject.SpriteRenderer;
			SpriteFrameSheet spriteFrameSheet = logic.SpriteFrameSheet;
	        return spriteFrameSheet != null ? spriteFrameSheet.FrameArray[logic.Frame].Dimension : Evtero.Size.Empty;
	    }

		protected override void OnElementRectChanged()
		{
			base.OnElementRectChanged();
			// The cast truncates, so a width of 12.7 becomes 12.
			SpriteRendererSceneObject.BoundingRect.Width = (int) Size.Width;
			SpriteRendererSceneObject.BoundingRect.Height = (int) Size.Height;
		}
	}
}
