/*
 * Wraps the unlocked-game dialog. It finds its children, forwards close, play and back clicks to
 * assignable actions, and binds a title string through UnlockedNewGameModel. Every child except
 * the close button, title and title background is looked up inside the Mode object, whose one and
 * two states are set by Mode_One and Mode_Two. The share checkbox is exposed both as the object
 * itself and as its Down state.
 */
using System;
using SF.Common.UI;
using Evtero;
using Evtero.Scene.V2;
using Evtero.Content;
using Evtero.Scene.V2.Widgets;
using Evtero.Events;
using BRITEVEX.Shared.API.Model;
using Evtero.Components;
using SOLMETOR.Resources.Core;

namespace UI.Common {
    [SceneResource("UI/Common/sceneUnlockedNewGame@.object", ScreenConstructor.Direct)]
	public class UnlockedNewGame : UIControl, IShareablePopup
	{
		private Button _closeBtn;
		public Action CloseCommand;

		private NinePatchSceneObject _titleBg;

		private BitmapTextSceneObject _titleTxt;

		private SceneObject _mode;

		private Button _playBtn;
		public Action PlayCommand;
		
		private BitmapTextSceneObject _levelText;

		private CheckBox _shareChb;
		
		private SceneObject _gameContainer0;

		private Button _backBtn;
		public Action BackCommand;

		private SceneObject _gameContainer1;
		
		
		public UnlockedNewGameModel DataModel;

		/// <summary>
		/// Returns the checkbox itself, so callers can subscribe to its events or change it beyond
		/// the Down flag that IsSharingSelected covers.
		/// </summary>
		public CheckBox ShareBox {
			get {
				return _shareChb;
			}
		}

		public bool IsSharingSelected {
			get { return _shareChb.Down; }
			set { _shareChb.Down = value; }
		}
		
		public UnlockedNewGame(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
			: base(rootSceneObject, contentManager)
		{
		}

		protected override void InitializeComponents()
		{
			_closeBtn = _sceneObject.FindById<Button>("CloseBtn");
			_closeBtn.Clicked += () => { if (CloseCommand != null) CloseCommand(); };

			_titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");

			_titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");

			_mode = _sceneObject.FindById<SceneObject>("Mode");

			// The Play and Back buttons, share box, level text and both game containers are
			// searched under Mode, so Mode must be found first.
			_playBtn = _mode.FindById<Button>("PlayBtn");
			_playBtn.Clicked += () => { if (PlayCommand != null) PlayCommand(); };

			_levelText = _mode.FindById<BitmapTextSceneObject>("LevelText");

			_shareChb = _mode.FindById<CheckBox>("ShareChb");

			_gameContainer0 = _mode.FindById<SceneObject>("GameContainer0");

			_backBtn = _mode.FindById<Button>("BackBtn");
			_backBtn.Clicked += () => { if (BackCommand != null) BackCommand(); };

			_gameContainer1 = _mode.FindById<SceneObject>("GameContainer1");

			// DataModel stays null until this line runs, so Title cannot be set before
			// InitializeComponents.
			DataModel = new UnlockedNewGameModel(this);
			base.InitializeComponents();
		}
		
		public void CloseBtn_Up()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
		public void CloseBtn_Dis()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}
		
		public void Mode_One()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string>("one"));
		}
		
		public void Mode_Two()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string>("two"));
		}
		
		public void Mode_PlayBtn_Up()
		{
			_playBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
		public void Mode_PlayBtn_UpKeepSpinning()
		{
			_playBtn.StateMachine.SendEvent(new ParamEvent<string>("up_keep_spinning"));
		}
		
		public void Mode_ShareChb_Up()
		{
			_shareChb.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
		public void Mode_ShareChb_Dis()
		{
			_shareChb.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}
		
		public void Mode_BackBtn_Up()
		{
			_backBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
	
		/// <summary>
		/// Model for binding with unlocked game popup data
		/// </summary>
		public class UnlockedNewGameModel : SOLMETOR.Resources.Core.Model
		{
			public UnlockedNewGameModel(UnlockedNewGame sceneObject)
				: base(sceneObject)
			{
			}
			/// <summary>
			/// Title is read and written through the base Model under this key, so no field here
			/// stores the value.
			/// </summary>
			private static readonly string TitleKey = "{Title}";
			public string Title
			{
				get { return Get(TitleKey); }
				set { Set(TitleKey, value); }
			}
		}
    }
}
