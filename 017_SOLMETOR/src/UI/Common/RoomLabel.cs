/*
 * Drives one room tile: a room button plus overlay badges chosen from a RoomStatus. AddRoomButton
 * must run before SetState, Subscribe or Selected, since they all use the button. SetState shows
 * badges for the set flags in a fixed order and starts a countdown for timed openings. It also
 * resets the button to up or disabled. When the countdown ends, the timed flags are cleared from
 * the shared RoomStatus and TimerStopped is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.LobbyScreen.Room;
using SOLMETOR.Resources.Core;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using BRITEVEX.Shared.API;

namespace UI.Common
{
	[SceneResource("UI/Common/sceneRoomLabel.object")]
	public class RoomLabel : UIControl
	{
		private Button _button;
		private Action _prevSelectAction;
		private Action<LabelState> _prevGameSelectAction;
		private RoomStatus _roomStatus;
		private GameTimer _roomOpenTimer;
		private DateTime _openRoomEndTime;
		private bool _selected;
		private List<SceneObject> _stateObjects = new List<SceneObject>();

		/// <summary>
		/// Starts with an empty handler so UpdateTimer can raise it without a null check.
		/// </summary>
		public event Action TimerStopped = () => { };

		public UserMessage UserMessage { get; set; }
		public Button Button { get { return _button; } }
		public int ButtonId { get; set; }

		public void SetState(RoomStatus roomStatus)
		{
			_roomStatus = roomStatus;
			// Each call appends the same eight objects again. Hiding an object more than once has
			// no further effect.
			_stateObjects.AddRange(new List<SceneObject>()
			{
				_comingsoon,
				_gameOpen,
				_featured,
				_newGame,
				_new,
				_lock,
				_maintenance,
				_roomTimer
			});
			// Each set flag hides all badges and shows its own, so among set flags the last call
			// wins. For example, New plus Maintenance leaves only Maintenance visible. A flag that
			// is not set just hides its badge.
			SetState(_comingsoon, LabelState.Comingsoon);
			SetState(_featured, LabelState.CasinoOpenToAll);
			SetState(_newGame, LabelState.NewGame);
			SetState(_new, LabelState.New);
			SetState(_lock, LabelState.UnlockFromLevel, () => DataModel.Level = roomStatus.GetStateValue(LabelState.UnlockFromLevel));
			SetState(_maintenance, LabelState.Maintenance);
			SetState(_roomTimer, LabelState.OpenCasinoForTime, () =>
				{
					_openRoomEndTime = roomStatus.GetStateTimeValue(LabelState.OpenCasinoForTime);
					RunRoomTimer();
					_roomTimer.Visible = true;
				});
			// Game-level states only apply when no casino-wide timer is running; the timer shows
			// only while OpenGameForTime is set.
			if (!_roomStatus.HasState(LabelState.OpenCasinoForTime))
			{
				SetState(_roomTimer, LabelState.OpenGameForTime, () =>
					{
						_openRoomEndTime = roomStatus.GetStateTimeValue(LabelState.OpenGameForTime);
						RunRoomTimer();
					});
				// This ties the timer badge to OpenGameForTime. A set CasinoOpenToAll or
				// GameOpenToAll below still hides it again.
				_roomTimer.Visible = _roomStatus.HasState(LabelState.OpenGameForTime);
				SetState(_featured, LabelState.CasinoOpenToAll);
				SetState(_gameOpen, LabelState.GameOpenToAll);
			}
			// The button is reset to up or dis here, so a stored selection is sent again below.
			// The Selected setter skips it while dis is active.
			_button.PostStateMachineEvent(roomStatus.HasState(LabelState.Disabled) ? "dis" : "up");
			if (_selected)
			{
				Selected = _selected;
			}
		}

		private void RunRoomTimer()
		{
			// Stopping first keeps a single timer running when SetState starts a new countdown on
			// a later call.
			StopTimer();
			_roomOpenTimer = new GameTimer(0, 1000);
			_roomOpenTimer.Elapsed += UpdateTimer;
			_roomOpenTimer.Start();
		}

		private void UpdateTimer()
		{
			if (_openRoomEndTime > DateTime.Now)
			{
				// The hh format gives only the hours part of the span (0 to 23). A remaining time
				// above a day shows without its days.
				DataModel.OpenTimer = (_openRoomEndTime - DateTime.Now).ToString(@"hh\:mm\:ss");
			}
			else
			{
				StopTimer();
				// Clearing both flags changes the RoomStatus object that was passed to SetState. A
				// later SetState with that same object shows no countdown.
				_roomStatus.RemoveState(LabelState.OpenCasinoForTime);
				_roomStatus.RemoveState(LabelState.OpenGameForTime);
				_roomTimer.Visible = false;
				TimerStopped();
			}
		}

		private void StopTimer()
		{
			// Does nothing when no timer exists, so it can be called at any time.
			if (_roomOpenTimer != null)
			{
				_roomOpenTimer.Elapsed -= UpdateTimer;
				_roomOpenTimer.Stop();
				_roomOpenTimer = null;
			}
		}

		/// <summary>
		/// Two-argument calls bind here by C# overload rules, not to the overload with the optional
		/// callback. Both paths run the same code.
		/// </summary>
		private void SetState(SceneObject sceneObject, LabelState flag)
		{
			SetState(sceneObject, flag, null);
		}

		private void SetState(SceneObject sceneObject, LabelState flag, Action callback = null)
		{
			bool state = _roomStatus.HasState(flag);
			if (state)
			{
				foreach (var item in _stateObjects)
				{
					item.Visible = false;
				}
			}
			sceneObject.Visible = state;
			if (state && callback != null)
			{
				callback.Invoke();
			}
		}

		public bool Selected
		{
			get { return _selected; }
			set
			{
				// An active child state with id dis in the button's state machine means the button
				// is disabled. In that case both the event and the stored value are skipped.
				if (!_button.StateMachine.GetActiveStates().Any(s => s.Children.Any(cs => cs.Id == "dis" && cs.Status == Evtero.Fsm.StateStatus.Active)))
				{
					if (value)
					{
						_button.StateMachine.SendEvent(new ParamEvent<string>("active"));
					}
					else
					{
						_button.StateMachine.SendEvent(new ParamEvent<string>("up"));
					}
					_selected = value;
				}
			}
		}

		public void AddRoomButton(Button button)
		{
			_button = button;
			_button.TransformModel.Position = Vector2D.Zero;
			_roomBtnContainer.AddChild(_button);
		}

		public void Subscribe(Action selectAction, Action<LabelState> gameSelectAction)
		{
			// Clears the previous handlers first so repeated calls never stack them.
			Unsubscribe();
			_prevSelectAction = selectAction;
			_prevGameSelectAction = gameSelectAction;
			_button.Clicked += selectAction;
			// This adds to the generated handler from InitializeComponents, so a click also runs
			// GameopenCommand when that is set.
			_gameOpen.Clicked += OpenToAllGameClicked;
			_newGame.IsTouchable = true;
			_newGame.TouchEvent += NewGameClicked;
		}

		private void NewGameClicked(SceneObject so, AbstractTouchEvent e)
		{
			// Only taps select. Other touch events on the badge are ignored.
			if (e is TapEvent)
			{
				_prevGameSelectAction?.Invoke(LabelState.NewGame);
			}
		}

		private void OpenToAllGameClicked()
		{
			_prevGameSelectAction?.Invoke(LabelState.GameOpenToAll);
		}

		public void Unsubscribe()
		{
			_button.Clicked -= _prevSelectAction;
			_gameOpen.Clicked -= OpenToAllGameClicked;
			_prevSelectAction = null;
			_prevGameSelectAction = null;
			_newGame.IsTouchable = false;
			_newGame.TouchEvent -= NewGameClicked;
		}

		public void DisableGameOpenToAllButton()
		{
			// Subscribe and Unsubscribe also set the new-game badge's touchability, so whichever
			// of these methods runs last decides it.
			_gameOpen.IsTouchable = false;
			_newGame.IsTouchable = false;
		}

		public void EnableGameOpenToAllButton()
		{
			_gameOpen.IsTouchable = true;
			_newGame.IsTouchable = true;
		}

		public class RoomLabelModel : Model
		{
			private static readonly string OpenTimerKey = "{OpenTimer}";
			private static readonly string LevelKey = "{Level}";

			public RoomLabelModel(RoomLabel sceneObject) : base(sceneObject)
			{
			}

			public string OpenTimer
			{
				get { return Get(OpenTimerKey); }
				set { Set(OpenTimerKey, value); }
			}

			public string Level
			{
				get { return Get(LevelKey); }
				set { Set(LevelKey, value); }
			}
		}

		#region Generated Code
		private SceneObject _roomBtnContainer;
		private SceneObject _comingsoon;
		private SceneObject _maintenance;
		private SceneObject _new;
		private SceneObject _newGame;
		private SceneObject _featured;
		private Button _gameOpen;
		public Action GameopenCommand;
		private SceneObject _roomTimer;
		private SceneObject _lock;
		private BitmapTextSceneObject _openTimerText;
		private BitmapTextSceneObject _levelText;

		public RoomLabelModel DataModel;

		public RoomLabel(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
			: base(rootSceneObject, contentManager)
		{
		}

		protected override void InitializeComponents()
		{
			_roomBtnContainer = _sceneObject.FindById<SceneObject>("RoomBtnContainer");
			_comingsoon = _sceneObject.FindById<SceneObject>("Comingsoon");
			_maintenance = _sceneObject.FindById<SceneObject>("Maintenance");
			_new = _sceneObject.FindById<SceneObject>("New");
			_newGame = _sceneObject.FindById<SceneObject>("NewGame");
			_featured = _sceneObject.FindById<SceneObject>("Featured");
			_gameOpen = _sceneObject.FindById<Button>("GameOpen");
			_gameOpen.Clicked += () => 
			{
				if(GameopenCommand != null)
				{
					GameopenCommand();
				}
			};
			_roomTimer = _sceneObject.FindById<SceneObject>("RoomTimer");
			_lock = _sceneObject.FindById<SceneObject>("Lock");
			_openTimerText = _roomTimer.FindById<BitmapTextSceneObject>("OpenTimerText");
			_levelText = _lock.FindById<BitmapTextSceneObject>("LevelText");

			DataModel = new RoomLabelModel(this);
			base.InitializeComponents();
		}

		public void GameOpen_Up() 
		{
			_gameOpen.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		#endregion
	}
}
