/*
 * Wraps the lobby coins animation and drives the state machine of its Modes scene object with the
 * play, play_trs and hide string events.
 */
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

using SF.Common.UI;


namespace UI.Lobby
{
	[SceneResource("UI/Lobby/sceneCoinsAnimation@.object", ScreenConstructor.OnInit)]
	public class CoinsAnimation : UIControl
	{
		#region Properties

		private SceneObject _modes;

		public SceneObject Modes { get { return _modes; } }

		#endregion Properties

		public CoinsAnimation(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) { }

		protected override void InitializeComponents()
		{
			// _modes stays null until InitializeComponents runs, so the three Modes methods must
			// not be called before initialization.
			_modes = _sceneObject.FindById<SceneObject>("Modes");
			base.InitializeComponents();
		}

		public void Modes_Play()
		{
			_modes.StateMachine.SendEvent(new ParamEvent<string>("play"));
		}

		public void Modes_PlayTrs()
		{
			_modes.StateMachine.SendEvent(new ParamEvent<string>("play_trs"));
		}

		public void Modes_Hide()
		{
			_modes.StateMachine.SendEvent(new ParamEvent<string>("hide"));
		}
	}
}
