/*
 * Layout element whose preferred size is a text renderer's text bounds. It copies each new size,
 * truncated to integers, into that renderer's bounding rect.
 */
using Evtero.Layouts;

namespace Evtero.Scene.V2.Layout
{
	public class TextLayoutElement : TransformLayoutElement
	{
		public TextRendererSceneObject TextRendererSceneObject;
		
	    protected override Size GetPrefferedSize()
		{
			return new Size(TextRendererSceneObject.TextLineRenderer.TextBounds);
	    }

		protected override void OnElementRectChanged()
		{
			base.OnElementRectChanged();
			TextRendererSceneObject.BoundingRect.Width = (int)Size.Width;
			TextRendererSceneObject.BoundingRect.Height = (int)Size.Height;
		}
	}
}
