/*
 * Shows the screen announcing that every classic room machine is unlocked, and closes it when the
 * player uses either the close button or the Play Now button. The constructor body reads fields
 * that InitializeComponents assigns from the scene, so those lookups must already have run when
 * the body executes.
 */
using Evtero;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Shared.ClassicRoom.Views
{
	[SceneResource("Popups/ExcitingGamesUnlock/sceneAllClassicRoomMachinesUnlocked@.object", ScreenConstructor.Constructor2)]
	public class ClassicRoomAllGamesUnlockedPopup : Popup<Unit>
	{

		private TextRendererSceneObject _line2Txt;
		private TextRendererSceneObject _line1Txt;
		private Button _playNowBtn;
		private Button _closeBtn;
		private TextRendererSceneObject _btnName;

		public ClassicRoomAllGamesUnlockedPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
			: base(rootSceneObject, contentManager)
		{
			this._btnName.Text = "PLAY NOW";

			base.HandleCloseButton(this._closeBtn);

			// Play Now closes with Unit.Nothing, the only value of the popup's Unit result type,
			// so the caller learns only that the popup ended.
			this._playNowBtn.Clicked += (() => this.DoClose(Unit.Nothing));
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				// The content manager is unloaded only on explicit disposal, and only after the
				// base class has finished disposing.
				this.ContentManager.UnLoad();
			}
		}

		protected override void InitializeComponents()
		{
			this._line2Txt = this._sceneObject.FindById<TextRendererSceneObject>("Line2Txt");
			this._line1Txt = this._sceneObject.FindById<TextRendererSceneObject>("Line1Txt");
			this._playNowBtn = this._sceneObject.FindById<Button>("PlayNowBtn");
			this._closeBtn = this._sceneObject.FindById<Button>("CloseBtn");
			// The label is searched under the play button rather than the root, so this lookup
			// must come after _playNowBtn is assigned.
			this._btnName = this._playNowBtn.FindById<TextRendererSceneObject>("BtnName");

			// Base initialization runs after every field lookup above.
			base.InitializeComponents();
		}
	}
}
