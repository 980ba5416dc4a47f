/*
 * Wraps the room0 game icon scene and exposes its parts to callers. InitializeComponents resolves
 * a set of child objects by id, wires the cancel button's click to the caller-supplied
 * CancelCommand, creates the IconModel and only then runs the base setup. The model reads and
 * writes the level, percent and timer strings through its base Get and Set under fixed keys, and
 * two public methods push up and dis events to the cancel button's state machine.
 */
using System;
using Evtero;
using Evtero.Scene;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;
using SF.Common.Resources;
using SOLMETOR.Resources.Core;

using Evtero.Scene.V2.Widgets;
using System.Collections.Generic;
using ReelsEngine;


namespace room0.Room {
	[SceneResourceAttribute("room0/Room/sceneIcon.object", ScreenConstructor.Default)]
	public class Icon : UIControl {
		private SceneObject _btnContainer;
		private SceneObject _lock;
		private SpriteSceneObject _new;
		private SpriteSceneObject _comingsoon;
		private SpriteSceneObject _downloadIcon;
		private SceneObject _cancel;
		private SpriteSceneObject _featured;
		private SceneObject _slot_in_progress;
		private SpriteSceneObject _maintenance;
		private SceneObject _justForYou;
		private SceneObject _wheelOnFire;
		private BitmapTextSceneObject _levelText;
		private Button _cancelBtn;
		/// <summary>
		/// Left null until a caller assigns it; the click handler checks for null, so an unassigned
		/// command turns a cancel click into a no-op.
		/// </summary>
		public Action CancelCommand;
		private ProgressBar _progress;
		private BitmapTextSceneObject _timerText;
		private IReadOnlyCollection<BitmapTextSceneObject> _progressPreloaderText;
		
		public Button CancelButton {
			get {
				return _cancelBtn;
			}
		}
		
		public SpriteSceneObject DownloadIcon {
			get {
				return _downloadIcon;
			}
		}
		
		public SceneObject WheelOnFire {
			get {
				return _wheelOnFire;
			}
		}
		
		/// <summary>
		/// Starts as an empty lambda rather than null, so it can be invoked without a check even if
		/// no caller replaces it.
		/// </summary>
		public Action DownloadedAction = () => { };
		
		public IconModel DataModel;
		
		public Icon(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) {
		}
		
		protected override void InitializeComponents() {
			_btnContainer = _sceneObject.FindById<SceneObject>("BtnContainer");
			_lock = _sceneObject.FindById<SceneObject>("Lock");
			_new = _sceneObject.FindById<SpriteSceneObject>("New");
			_comingsoon = _sceneObject.FindById<SpriteSceneObject>("Comingsoon");
			_downloadIcon = _sceneObject.FindById<SpriteSceneObject>("DownloadIcon");
			_cancel = _sceneObject.FindById<SceneObject>("Cancel");
			_featured = _sceneObject.FindById<SpriteSceneObject>("Featured");
			_slot_in_progress = _sceneObject.FindById<SceneObject>("slot_in_progress");
			_maintenance = _sceneObject.FindById<SpriteSceneObject>("Maintenance");
			_justForYou = _sceneObject.FindById<SceneObject>("JustForYou");
			_wheelOnFire = _sceneObject.FindById<SceneObject>("WheelOnFire");
			// LevelText and CancelBtn are found under _lock and _cancel, so those parents must be
			// resolved on the lines above; the same holds for Progress and TimerText further down.
			_levelText = _lock.FindById<BitmapTextSceneObject>("LevelText");
			_cancelBtn = _cancel.FindById<Button>("CancelBtn");
			// The delegate is read at click time, not at wiring time, so a CancelCommand assigned
			// after initialization is still the one that runs.
			_cancelBtn.Clicked += () =>  {
				if (CancelCommand != null) {
					CancelCommand();
				}
			}
			;
			_progress = _slot_in_progress.FindById<ProgressBar>("Progress");
			_timerText = _justForYou.FindById<BitmapTextSceneObject>("TimerText");
			// FindAllById gathers every PreloaderText under the progress bar into a read-only
			// collection instead of taking a single match.
			_progressPreloaderText = _progress.FindAllById<BitmapTextSceneObject>("PreloaderText");
			// The model is built after all lookups and before base.InitializeComponents, and it is
			// handed this control as its owner.
			DataModel = new IconModel(this);
			base.InitializeComponents();
		}
		
		/// <summary>
		/// The up and dis senders need _cancelBtn, so they only work after InitializeComponents has
		/// run.
		/// </summary>
		public void Cancel_CancelBtn_Up() {
			_cancelBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
		}
		
		public void Cancel_CancelBtn_Dis() {
			_cancelBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("dis"));
		}
		
		public class IconModel : Model {
			/// <summary>
			/// Each property round-trips a string through Get and Set under its own key, so a new
			/// property needs a distinct key or it would share a value.
			/// </summary>
			private static readonly string LevelKey = "{Level}";
			private static readonly string PercentKey = "{Percent}";
			private static readonly string TimerKey = "{Timer}";
			
			public IconModel(Icon sceneObject) : base(sceneObject) {
			}
			
			public string Level {
				get {
					return Get(LevelKey);
				}
				set {
					Set(LevelKey, value);
				}
			}
			
			public string Percent {
				get {
					return Get(PercentKey);
				}
				set {
					Set(PercentKey, value);
				}
			}
			
			public string Timer {
				get {
					return Get(TimerKey);
				}
				set {
					Set(TimerKey, value);
				}
			}
		}
	}
}
