/*
 * Binds the lobby banner scene resource to a UI control; it looks up no child objects and only
 * runs the base component setup.
 */
using Evtero.Scene.V2;
using SF.Common.UI;

namespace UI.Lobby {
	[SceneResource("UI/Lobby/sceneBannerDefault.object", ScreenConstructor.Manual)]
	public class BannerDefault : UIControl {
		

		public BannerDefault(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) { }

		protected override void InitializeComponents() {
			
			base.InitializeComponents();
		}

	}
}
