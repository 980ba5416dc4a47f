/*
 * Thin control for the room0 sceneIcon1000 resource; it adds no fields, and InitializeComponents
 * only defers to the base UIControl setup.
 */
using Evtero;
using Evtero.Scene;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;
using SF.Common.Resources;

namespace room0.Room {
	[SceneResourceAttribute("room0/Room/sceneIcon1000.object", ScreenConstructor.Default)]
	public class Icon1000 : UIControl {
		public Icon1000(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) {
		}
		
		protected override void InitializeComponents() {
			base.InitializeComponents();
		}
	}
}
