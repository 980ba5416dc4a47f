/*
 * Wraps the room5 sceneIcon1054 resource; no fields are kept, and the InitializeComponents
 * override only defers to the base UIControl.
 */
using Evtero;
using Evtero.Scene;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;
using SF.Common.Resources;

namespace Ext.room5.Room {
	[SceneResourceAttribute("Ext/room5/Room/sceneIcon1054.object", ScreenConstructor.Default)]
	public class Icon1054 : UIControl {
		public Icon1054(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) {
		}
		
		protected override void InitializeComponents() {
			base.InitializeComponents();
		}
	}
}
