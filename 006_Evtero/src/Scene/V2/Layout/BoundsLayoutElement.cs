/*
 * Measures an attached scene object. The real size is that object's bounding size, or empty when
 * none is attached, and each rect change first copies its bounding position into the transform
 * origin.
 */
using Evtero.Layouts;
using Evtero.Models;

namespace Evtero.Scene.V2.Layout
{
	public class BoundsLayoutElement : FitterLayoutElement
	{
		public SceneObject SceneObject;

		protected override Size GetRealSize()
		{
			if(SceneObject!=null)
				return SceneObject.BoundingRect.Size;

			return Evtero.Size.Empty;
		}

		protected override void OnElementRectChanged()
		{
			if (SceneObject != null)
			{
				TransformModel.origin = SceneObject.BoundingRect.Position;
			}

			base.OnElementRectChanged();
		}
	}
}
