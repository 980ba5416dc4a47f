/*
 * Wraps the room5 sceneGame1054 scene and switches its local jackpot number display.
 * InitializeComponents finds the prize object first, then the number object, then the WinText
 * nested in the prize, before the base setup. The six public methods each send one fixed event
 * from st_4 to st_9 to the number object's state machine.
 */
using Evtero;
using Evtero.Scene;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;
using SF.Common.Resources;

namespace Ext.room5.Room {
	[SceneResourceAttribute("Ext/room5/Room/sceneGame1054.object", ScreenConstructor.Default)]
	public class Game1054 : UIControl {
		private SceneObject _localJackpotPrize;
		private SceneObject _localJackpotNumber;
		private BitmapTextSceneObject _winText;
		
		public Game1054(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) {
		}
		
		protected override void InitializeComponents() {
			_localJackpotPrize = _sceneObject.FindById<SceneObject>("LocalJackpotPrize");
			_localJackpotNumber = _sceneObject.FindById<SceneObject>("LocalJackpotNumber");
			// Depends on _localJackpotPrize having been assigned two lines earlier, because the
			// search starts from that object, not from the scene root.
			_winText = _localJackpotPrize.FindById<BitmapTextSceneObject>("WinText");
			base.InitializeComponents();
		}
		
		/// <summary>
		/// The st_4 to st_9 senders differ only in the event string; each one needs
		/// InitializeComponents to have set _localJackpotNumber.
		/// </summary>
		public void LocalJackpotNumber_St4() {
			_localJackpotNumber.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("st_4"));
		}
		
		public void LocalJackpotNumber_St5() {
			_localJackpotNumber.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("st_5"));
		}
		
		public void LocalJackpotNumber_St6() {
			_localJackpotNumber.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("st_6"));
		}
		
		public void LocalJackpotNumber_St7() {
			_localJackpotNumber.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("st_7"));
		}
		
		public void LocalJackpotNumber_St8() {
			_localJackpotNumber.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("st_8"));
		}
		
		public void LocalJackpotNumber_St9() {
			_localJackpotNumber.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("st_9"));
		}
	}
}
