/*
 * Thin control for the room0 sceneIcon1020 resource; it holds no fields, and InitializeComponents
 * just runs the base UIControl initialization.
 */
using Evtero;
using Evtero.Scene;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;
using SF.Common.Resources;

namespace room0.Room {
	[SceneResourceAttribute("room0/Room/sceneIcon1020.object", ScreenConstructor.Default)]
	public class Icon1020 : UIControl {
		public Icon1020(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) {
		}
		
		protected override void InitializeComponents() {
			base.InitializeComponents();
		}
	}
}
