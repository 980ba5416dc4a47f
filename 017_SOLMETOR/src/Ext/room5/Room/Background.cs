/*
 * Wraps the room5 Background scene, tagged by its attribute with the sceneBackground resource
 * path. InitializeComponents looks up the RoomParallax progress bar by id and stores it in
 * _roomParallax before the base UIControl setup runs.
 */
using Evtero;
using Evtero.Scene;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;
using SF.Common.Resources;
using SOLMETOR.Resources.Core;

using Evtero.Scene.V2.Widgets;
using ReelsEngine;


namespace Ext.room5.Room {
	[SceneResourceAttribute("Ext/room5/Room/sceneBackground.object", ScreenConstructor.Default)]
	public class Background : UIControl {
		private ProgressBar _roomParallax;
		
		public Background(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) {
		}
		
		protected override void InitializeComponents() {
			_roomParallax = _sceneObject.FindById<ProgressBar>("RoomParallax");
			base.InitializeComponents();
		}
	}
}
