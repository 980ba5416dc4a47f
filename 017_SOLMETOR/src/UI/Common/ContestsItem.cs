/*
 * Shows one contest leaderboard row. SetData turns a ContestUserInfoModel into text fields on a
 * bindable model and picks nameplate and place states from the rank and from whether the row is
 * the current user's. InitializeComponents must run first: it finds the scene nodes by id and
 * creates DataModel. The WebImage setter needs _iconPlace, and SetData needs WebImage already set.
 * Expand and Collapse shift draw order and position as a matched pair guarded by _isExpanded, and
 * Tuggle uses them for a timed expansion that a second call cuts short.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.Utils;
using BRITEVEX.Shared.Tournamania.Model;
using UI.Common;

// ReSharper disable once CheckNamespace
namespace UI.Common
{
	/// <summary>
	/// Binds the control to its scene resource, so every id looked up in InitializeComponents has
	/// to exist in that scene.
	/// </summary>
	[SceneResource("UI/Common/sceneContestsItem.object", ScreenConstructor.UI)]
	public class ContestsItem : UIControl
	{
		#region Properies and Fields

		#region Public Fields

		/// <summary>
		/// Added to the position by Expand and subtracted by Collapse; keep it unchanged while
		/// expanded so Collapse puts the row back where Expand found it.
		/// </summary>
		public Evtero.Vector2D OffsetOnExpand { get; set; }

		#region WebImages

		private WebImageSceneObject _webImage;
		public WebImageSceneObject WebImage
		{
			get {return _webImage;}
			// Parents the image under the IconPlace node and sizes it to that node, so this can
			// only be set after InitializeComponents has found _iconPlace.
			set
			{
				_webImage = value;
				_iconPlace.AddChild(value);
				value.Size = _iconPlace.Size;
			}
		}

		#endregion

		#region Components

		public Evtero.Scene.V2.SceneObject Mode { get { return _mode; } }

		#endregion

		#endregion

		#region Private Fields

		/// <summary>
		/// Guard flag that keeps Expand and Collapse from applying their draw-order and position
		/// shifts twice in a row.
		/// </summary>
		private bool _isExpanded;
		/// <summary>
		/// Source for the running timed expansion; null when none has started or after a second
		/// Tuggle cancelled it.
		/// </summary>
		private CancellationTokenSource _cancel;
		private Task _task;

		private Evtero.Scene.V2.SceneObject _mode;
		private Evtero.Scene.V2.SceneObject _nameplate;
		private Evtero.Scene.V2.BitmapTextSceneObject _scoreText;
		private Evtero.Scene.V2.TtfTextSceneObject _nameText;
		private Evtero.Scene.V2.SceneObject _iconPlace;
		private Evtero.Scene.V2.BitmapTextSceneObject _pointsText;
		private Evtero.Scene.V2.SceneObject _placeMode;
		private Evtero.Scene.V2.BitmapTextSceneObject _placeText;

		#endregion

		#endregion

		#region Methods

		#region Public Methods

		public void Collapse()
		{
			if (!_isExpanded) return;
			_isExpanded = false;
			Mode_Default();
			// Undoes the +1000 from Expand, e.g. a row at draw order 5 goes 5 -> 1005 -> 5, so an
			// expanded row draws above its neighbours only while expanded.
			DrawOrder -= 1000;
			TransformModel.Position -= OffsetOnExpand;
		}
		
		public void Expand()
		{
			if (_isExpanded) return;
			_isExpanded = true;
			Mode_Expand();
			DrawOrder += 1000;
			TransformModel.Position += OffsetOnExpand;
		}

		/// <summary>
		/// First call expands for two seconds and then collapses; a call while expanded cancels the
		/// wait so clp collapses at once, and returns without starting a new run.
		/// </summary>
		public async void Tuggle()
		{
			var wasExpanded = _isExpanded;
			if (wasExpanded && _cancel != null)
			{
				_cancel.Cancel();
				_cancel = null;
			}

			// Returning here means a toggle on an expanded row only ends the current run and never
			// immediately re-expands.
			if (wasExpanded) return;
			// A fresh source is needed for each run because a cancelled one cannot be reused.
			_cancel = new CancellationTokenSource();
			try
			{
				_task = clp();
				await _task;
			}
			catch (Exception)
			{
				// Cancellation is swallowed inside clp, so only other failures reach here, and the
				// row is put back to collapsed.
				Collapse();
			}
		}

		/// <summary>
		/// Fills the row from one player; a null player hides the row and leaves the earlier text,
		/// states and avatar untouched.
		/// </summary>
		public void SetData(ContestUserInfoModel player)
		{
			if (player == null)
			{
				Hidden = true;
				return;
			}
			
			Hidden = false;
			DataModel.Place = player.Rank.ToString();
			// Unranked players show zero points whatever their score, e.g. Rank 0 with Score 1500
			// shows "0", while Rank 4 with Score 1500 shows the comma-separated 1500.
			DataModel.Points = (player.Rank <= 0 ? 0 : player.Score).ToCommaSeparatedString();
			DataModel.Score = player.Prize.ToShortenedString(6, "#,0", true);
			// The null-conditional passes a null name through as null instead of throwing.
			DataModel.Name = player.Name?.ReversIfHasHebrew();

			// Resets PlaceMode to "place" first so a state from a previous SetData on this row
			// does not linger.
			Mode_Nameplate_PlaceMode_Place();
			if (player.IsMe)
			{
				Mode_Nameplate_UserDefault();
				// For the user, rank 0 or below switches to the win_to_rank view, ranks 1 to 3 get
				// user_win_place, and rank 4 or more keeps only user_default.
				if (player.Rank <= 0)
				{
					Mode_Nameplate_PlaceMode_WinToRank();
				}
				else if (player.Rank >= 1 && player.Rank <=3)
				{
					Mode_Nameplate_UserWinPlace();
				}
			}
			else
			{
				Mode_Nameplate_OpponentDefault();
				// Opponents get a medal state only for ranks 1, 2 and 3; any other rank, including
				// 0, stays at opponent_default.
				if (player.Rank == 1)
				{
					Mode_Nameplate_OpponentFirstPlace();	
				}
				else if (player.Rank == 2)
				{
					Mode_Nameplate_OpponentSecondPlace();
				}
				else if (player.Rank == 3)
				{
					Mode_Nameplate_OpponentThirdPlace();					
				}
			}	
			
			// Standalone players get their sprite sheet assigned directly; others drop any sheet
			// reference and load a URL chosen for the image's current size.
			if (player.IsStandalone)
			{
				_webImage.NormalSpriteRenderer.SpriteFrameSheet = player.StandaloneAvatar;
			}
			else
			{
				_webImage.SpriteFrameSheetReference = null;
				_webImage.Url = player.GetAvatarForSize(_webImage.Size);
			}
		}

		#endregion

		#region Protected Methods

		public ContestsItem(Evtero.Scene.V2.SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager)
			                              : base(rootSceneObject, contentManager)
		                              	{
		                              	}

		/// <summary>
		/// Each lookup searches inside the node found before it, so the order follows the scene
		/// tree: Mode, then Nameplate within it, then PlaceText within PlaceMode.
		/// </summary>
		protected override void InitializeComponents()
		{
			_mode = _sceneObject.FindById<Evtero.Scene.V2.SceneObject>("Mode");
			_nameplate = _mode.FindById<Evtero.Scene.V2.SceneObject>("Nameplate");
			_scoreText = _nameplate.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("ScoreText");
			_nameText = _nameplate.FindById<Evtero.Scene.V2.TtfTextSceneObject>("NameText");
			_iconPlace = _nameplate.FindById<Evtero.Scene.V2.SceneObject>("IconPlace");
			_pointsText = _nameplate.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("PointsText");
			_placeMode = _nameplate.FindById<Evtero.Scene.V2.SceneObject>("PlaceMode");
			_placeText = _placeMode.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("PlaceText");
			
			// Created before the base call so DataModel is already assigned when
			// base.InitializeComponents runs.
			DataModel = new ContestsItemModel(this);
			base.InitializeComponents();
		}
		
		#endregion

		#region Model

		public ContestsItemModel DataModel;

		/// <summary>
		/// Bindable text for the row; each property reads and writes through the base Get and Set
		/// under its brace-wrapped key.
		/// </summary>
		public class ContestsItemModel : SOLMETOR.Resources.Core.Model
		{
			#region Bindings Keys

			private static readonly string PointsKey = "{Points}";
			private static readonly string ScoreKey = "{Score}";
			private static readonly string NameKey = "{Name}";
			private static readonly string PlaceKey = "{Place}";
			
			#endregion

			#region Bindable Properties

			public string Points
			{
				get { return Get(PointsKey); }
				set { Set(PointsKey, value); }
			}

			public string Score
			{
				get { return Get(ScoreKey); }
				set { Set(ScoreKey, value); }
			}

			public string Name
			{
				get { return Get(NameKey); }
				set { Set(NameKey, value); }
			}

			public string Place
			{
				get { return Get(PlaceKey); }
				set { Set(PlaceKey, value); }
			}
			
			#endregion
			
			public ContestsItemModel(ContestsItem sceneObject)
				:base(sceneObject)
			{
			}
		}

		#endregion

		#region View State Machine

		/// <summary>
		/// Each method in this region sends one named string event to the state machine of Mode,
		/// Nameplate or PlaceMode; the names must match events defined in the scene.
		/// </summary>
		public void Mode_StartFlip()
		{
			_mode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("start_flip"));
		}

		public void Mode_FinishFlip()
		{
			_mode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("finish_flip"));
		}

		public void Mode_Show()
		{
			_mode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show"));
		}

		public void Mode_Default()
		{
			_mode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("default"));
		}

		public void Mode_Expand()
		{
			_mode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("expand"));
		}

		public void Mode_Nameplate_UserDefault()
		{
			_nameplate.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("user_default"));
		}

		public void Mode_Nameplate_OpponentDefault()
		{
			_nameplate.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("opponent_default"));
		}

		public void Mode_Nameplate_OpponentFirstPlace()
		{
			_nameplate.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("opponent_first_place"));
		}

		public void Mode_Nameplate_OpponentSecondPlace()
		{
			_nameplate.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("opponent_second_place"));
		}

		public void Mode_Nameplate_OpponentThirdPlace()
		{
			_nameplate.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("opponent_third_place"));
		}

		public void Mode_Nameplate_UserWinPlace()
		{
			_nameplate.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("user_win_place"));
		}

		public void Mode_Nameplate_St()
		{
			_nameplate.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("st"));
		}

		public void Mode_Nameplate_PlaceMode_WinToRank()
		{
			_placeMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("win_to_rank"));
		}

		public void Mode_Nameplate_PlaceMode_Place()
		{
			_placeMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("place"));
		}

		#endregion

		#region Private Methods
		
		/// <summary>
		/// Runs one timed expansion: expand, wait 2000 on the frame-pulsed game timer, then
		/// collapse whether the wait finished or was cancelled.
		/// </summary>
		private async Task clp()
		{
			Expand();
			try
			{
				// Reads _cancel.Token at call time, which relies on Tuggle having created the
				// source just before starting this task.
				await GameTimer.Wait(2000, FramePulse, _cancel.Token);
			}
			catch (OperationCanceledException) {}
			// Runs after both a normal finish and a cancellation, so the row never stays expanded
			// once the wait ends.
			Collapse();
		}

		#endregion

		#endregion
	}
}
