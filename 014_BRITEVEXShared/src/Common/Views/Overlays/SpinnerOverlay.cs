/*
 * Spinner control built from the scenePreloader scene. It exposes the alpha of the first sprite
 * under its root's first child and takes no action on cancel or accept.
 */
using Evtero;
using Evtero.Content;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;
using System.Linq;

namespace BRITEVEX.Shared.Common.Views.Overlays
{
	[SceneResource("scenePreloader.object")]
	public class SpinnerOverlay : UIControl, ICancallable, IAcceptable
	{
		private readonly SceneObject _hidingObject;

		public SpinnerOverlay(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
		{
			// First throws if that child has no sprite children.
			_hidingObject = _sceneObject.GetFirstChild().Children.OfType<SpriteSceneObject>().First();
		}

		public byte Alpha => _hidingObject.TransformModel.Color.A;

		public void Cancel()
		{
		}

		public void Accept()
		{
		}
	}
}
