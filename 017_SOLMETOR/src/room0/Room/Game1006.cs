/*
 * Wraps the room0 sceneGame1006 resource; the class adds nothing, and its InitializeComponents
 * only passes through to the base UIControl.
 */
using Evtero;
using Evtero.Scene;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;
using SF.Common.Resources;

namespace room0.Room {
	[SceneResourceAttribute("room0/Room/sceneGame1006.object", ScreenConstructor.Default)]
	public class Game1006 : UIControl {
		public Game1006(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) {
		}
		
		protected override void InitializeComponents() {
			base.InitializeComponents();
		}
	}
}
