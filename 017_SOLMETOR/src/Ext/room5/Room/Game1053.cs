/*
 * Wraps the room5 sceneGame1053 resource with no extra fields or logic; the InitializeComponents
 * override only passes through to the base UIControl.
 */
using Evtero;
using Evtero.Scene;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;
using SF.Common.Resources;

namespace Ext.room5.Room {
	[SceneResourceAttribute("Ext/room5/Room/sceneGame1053.object", ScreenConstructor.Default)]
	public class Game1053 : UIControl {
		public Game1053(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) {
		}
		
		protected override void InitializeComponents() {
			base.InitializeComponents();
		}
	}
}
