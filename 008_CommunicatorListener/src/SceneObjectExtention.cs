/*
 * Computes a scene object's touchable width and height by scaling its touchable area, or its full
 * size when that area is empty, by the scale accumulated through its parent chain.
 */
using Evtero;
using Evtero.Scene.V2;

namespace Communicator.Listener
{
	internal static class SceneObjectExtention
	{
		public static int GetTouchableWidth(this SceneObject scene)
		{
			var scale = getScale(scene);

			// The int cast truncates, so a scaled width of 33.9 becomes 33.
			if (scene.TouchableArea.IsEmpty)
				return (int)(scene.Size.Width * scale.X);

			return (int)(scene.TouchableArea.Width * scale.X);
		}

		public static int GetTouchableHeight(this SceneObject scene)
		{
			var scale = getScale(scene);

			if (scene.TouchableArea.IsEmpty)
				return (int)(scene.Size.Height * scale.Y);

			return (int)(scene.TouchableArea.Height * scale.Y);
		}

		public static Vector2D getScale(this SceneObject scene)
		{
			var scale = scene.TransformModel.Scale;
			var parent = scene.Parent;

			// Folds in each ancestor's scale, from the nearest parent up to the root.
			while (parent != null)
			{
				var parentScale = parent.TransformModel.Scale;
				Vector2D.Multiply(ref scale, ref parentScale, out scale);
				parent = parent.Parent;
			}

			return scale;
		}
	}
}
