/*
 * Wraps the room5 RoomIcon sceneIcon resource; the class has no fields, and its
 * InitializeComponents override only runs the base setup.
 */
using Evtero;
using Evtero.Scene;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;
using SF.Common.Resources;

namespace Ext.room5.RoomIcon {
	[SceneResourceAttribute("Ext/room5/RoomIcon/sceneIcon.object", ScreenConstructor.Default)]
	public class Icon : UIControl {
		public Icon(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) {
		}
		
		protected override void InitializeComponents() {
			base.InitializeComponents();
		}
	}
}
