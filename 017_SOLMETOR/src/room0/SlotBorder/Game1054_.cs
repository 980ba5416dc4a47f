/*
 * Wraps the room0 SlotBorder resource sceneGame1054_@ with no logic of its own; the
 * InitializeComponents override simply calls the base setup.
 */
using Evtero;
using Evtero.Scene;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;
using SF.Common.Resources;

namespace room0.SlotBorder {
	[SceneResourceAttribute("room0/SlotBorder/sceneGame1054_@.object", ScreenConstructor.Default)]
	public class Game1054_ : UIControl {
		public Game1054_(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) {
		}
		
		protected override void InitializeComponents() {
			base.InitializeComponents();
		}
	}
}
