/*
 * Start screen view built from one Mode scene object whose state machine shows the splash,
 * loading, login and preloader states. It also holds a progress bar, a custom loading container
 * and two login buttons. InitializeComponents finds the children and wires each button to its
 * optional command action. InitializeComponentsManual adds handlers that lock both buttons and
 * raise FacebookClicked or LaterClicked, and EnableLoginButtons unlocks them again.
 */
using System;

using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

using SF.Common.UI;

namespace UI.Start
{
	[SceneResource("UI/Start/sceneStartScreen@.object", ScreenConstructor.OnInit)]
	public class StartScreen : UIControl
	{
		#region Properties

		private SceneObject _mode;
		private SceneObject _eventContainer_bg;
		private SceneObject _eventContainer_bg2;

		private ProgressBar _preloader;
		public ProgressBar ProgressBar { get { return _preloader; } }

		private SceneObject _customLoadingContainer;
		public SceneObject CustomLoadingContainer { get { return _customLoadingContainer; } }

		private Button _fBConnect;
		private Button _telraniaConnect;

		/// <summary>
		/// Starts as an empty delegate, so it can be raised without a null check.
		/// </summary>
		public event Action FacebookClicked = delegate { };

		/// <summary>
		/// Optional click actions that run besides the events; when one is null its click does
		/// nothing extra.
		/// </summary>
		public Action FbconnectCommand;
		public Action TelraniaconnectCommand;

		public event Action LaterClicked = delegate { };

		/// <summary>
		/// Uses _fBConnect and _telraniaConnect, so InitializeComponents must already have found
		/// them.
		/// </summary>
		protected override void InitializeComponentsManual()
		{
			_fBConnect.Clicked += delegate
			{
				// Both buttons stop taking touches before the event is raised, and they stay
				// locked until EnableLoginButtons runs.
				DisableLoginButtons();
				FacebookClicked();
			};

			// The Telrania button raises LaterClicked, the guest path, not a separate event.
			_telraniaConnect.Clicked += delegate
			{
				DisableLoginButtons();
				LaterClicked();
			};
		}

		public void DisableLoginButtons()
		{
			_fBConnect.IsTouchable = false;
			_telraniaConnect.IsTouchable = false;
		}

		public void EnableLoginButtons()
		{
			_fBConnect.IsTouchable = true;
			_telraniaConnect.IsTouchable = true;
		}

		#endregion Properties

		public StartScreen(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) { }

		protected override void InitializeComponents()
		{
			_mode = _sceneObject.FindById<SceneObject>("Mode");
			// Every child, the buttons included, is looked up under Mode, not under the root.
			_eventContainer_bg = _mode.FindById<SceneObject>("EventContainer_bg");
			_customLoadingContainer = _mode.FindById<SceneObject>("CustomLoadingContainer");
			_preloader = _mode.FindById<ProgressBar>("Preloader");
			_eventContainer_bg2 = _mode.FindById<SceneObject>("EventContainer_bg2");
			_fBConnect = _mode.FindById<Button>("FBConnect");
			// One click can run this command handler and also the locking handler added in
			// InitializeComponentsManual.
			_fBConnect.Clicked += delegate
			{
				if (FbconnectCommand != null) FbconnectCommand.Invoke();
			};
			_telraniaConnect = _mode.FindById<Button>("TelraniaConnect");
			_telraniaConnect.Clicked += delegate
			{
				if (TelraniaconnectCommand != null) TelraniaconnectCommand.Invoke();
			};

			base.InitializeComponents();
		}

		public void Mode_Splash()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string>("splash"));
		}

		public void Mode_Loading()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string>("loading"));
		}

		public void Mode_Login()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string>("login"));
		}

		public void Mode_Preloader()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string>("preloader"));
		}

		/// <summary>
		/// Sends up to the button's own state machine, not to Mode.
		/// </summary>
		public void Mode_FBConnect_Up()
		{
			_fBConnect.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void Mode_TelraniaConnect_Up()
		{
			_telraniaConnect.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
	}
}
