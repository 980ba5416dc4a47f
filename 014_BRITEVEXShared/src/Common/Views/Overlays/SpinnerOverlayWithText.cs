/*
 * Spinner control from the scenePreloaderWithText scene, with a PreloaderText label whose text
 * WithText sets.
 */
using Evtero;
using Evtero.Content;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;

namespace BRITEVEX.Shared.Common.Views.Overlays
{
	[SceneResource("scenePreloaderWithText.object")]
	public class SpinnerOverlayWithText : UIControl
	{
		private MultilineTextRendererSceneObject _preloaderText;
		
		public SpinnerOverlayWithText(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) { }

		public void WithText(string text)
		{
			_preloaderText.Text = text;
		}

		protected override void InitializeComponents()
		{
			// The label is looked up only here, so WithText works only after the control has been
			// initialised.
			_preloaderText = _sceneObject.FindById<MultilineTextRendererSceneObject>("PreloaderText");
			base.InitializeComponents();
		}
	}
}
