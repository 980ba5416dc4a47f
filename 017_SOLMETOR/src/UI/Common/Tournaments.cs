/*
 * Wraps the tournament panel scene. InitializeComponents finds each node by id while walking down
 * the hierarchy, wires the three buttons to the optional MoreCommand, Eq2Command and
 * ReadmoreCommand actions, and creates DataModel. Callers fill text through the twenty string
 * properties of TournamentsModel, parent avatar images through FirstPlace, SecondPlace and
 * ThirdPlace, and switch visuals by calling methods that send named events to the state machines
 * of individual nodes. Nothing here picks which state to show; the caller supplies that choice and
 * all the data.
 */
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using SF.Common.UI.Controls;
using BRITEVEX.Shared.Tournamania.Model;
using UI.Common;

namespace UI.Common
{
	/// <summary>
	/// Binds the control to its scene resource; every id used in InitializeComponents has to be
	/// present in that scene or the lookup chain breaks.
	/// </summary>
	[SceneResource("UI/Common/sceneTournaments@.object", ScreenConstructor.UI)]
	public class Tournaments : UIControl
	{
		#region Properies and Fields

		#region Internal Fields

		/// <summary>
		/// Read-only accessors over nodes found in InitializeComponents; they return null until
		/// that method has run, because the backing fields start unassigned.
		/// </summary>
		public Evtero.Scene.V2.SceneObject PlayersArea { get { return _playersArea; } }
		public Evtero.Scene.V2.SceneObject AllPrizesArea { get { return _allPrizesArea; } }
		/// <summary>
		/// The progress bar sits inside MorePanel, which is itself found under MoreBtn, so it
		/// exists only once that whole chain has resolved.
		/// </summary>
		public Evtero.Scene.V2.Widgets.ProgressBar SliderArea { get { return _sliderArea; } }
		public Evtero.Scene.V2.SceneObject MoreBtnPanel { get { return _morePanel; } }
		/// <summary>
		/// The backing field is a BitmapTextSceneObject but is handed out as the
		/// TextRendererSceneObject type.
		/// </summary>
		public Evtero.Scene.V2.TextRendererSceneObject TimerText { get { return _timerText; } }
		
		#region WebImages

		private WebImageSceneObject _firstPlace;
		/// <summary>
		/// Parents the image under IconFirstPlace and sizes it to that node; needs
		/// InitializeComponents first, since _iconFirstPlace is assigned there.
		/// </summary>
		public WebImageSceneObject FirstPlace
		{
			get {return _firstPlace;}
			set
			{
				_firstPlace = value;
				_iconFirstPlace.AddChild(value);
				value.Size = _iconFirstPlace.Size;
			}
		}

		private WebImageSceneObject _secondPlace;
		/// <summary>
		/// Same as FirstPlace, but parents the image under IconSecondPlace and takes that node's
		/// size.
		/// </summary>
		public WebImageSceneObject SecondPlace
		{
			get {return _secondPlace;}
			set
			{
				_secondPlace = value;
				_iconSecondPlace.AddChild(value);
				value.Size = _iconSecondPlace.Size;
			}
		}

		private WebImageSceneObject _thirdPlace;
		/// <summary>
		/// Same as FirstPlace, but parents the image under IconThirdPlace and takes that node's
		/// size.
		/// </summary>
		public WebImageSceneObject ThirdPlace
		{
			get {return _thirdPlace;}
			set
			{
				_thirdPlace = value;
				_iconThirdPlace.AddChild(value);
				value.Size = _iconThirdPlace.Size;
			}
		}

		#endregion

		#endregion

		#region Private Fields

		/// <summary>
		/// Top of the lookup chain; every other node in InitializeComponents is found inside it,
		/// directly or through MoreBtn, MorePanel, Top3List, TimerMode or RankMode.
		/// </summary>
		private Evtero.Scene.V2.SceneObject _tournaments;

		private Evtero.Scene.V2.Widgets.Button _moreBtn;
		/// <summary>
		/// Public delegate field called when MoreBtn is clicked; it is read at click time, so it
		/// can be assigned or replaced at any point after initialization.
		/// </summary>
		public System.Action MoreCommand;
		private Evtero.Scene.V2.BitmapTextSceneObject _prizePoolText;
		private Evtero.Scene.V2.Widgets.Button _eQ2Btn;
		/// <summary>
		/// Called on EQ2Btn clicks under the same rule as MoreCommand: a null value makes the click
		/// do nothing.
		/// </summary>
		public System.Action Eq2Command;
		private Evtero.Scene.V2.BitmapTextSceneObject _playersCountText;
		private Evtero.Scene.V2.BitmapTextSceneObject _timerText;
		private Evtero.Scene.V2.BitmapTextSceneObject _contestLevelsText;
		private Evtero.Scene.V2.SceneObject _playersArea;
		private Evtero.Scene.V2.SceneObject _timerMode;
		private Evtero.Scene.V2.SceneObject _rankMode;
		private Evtero.Scene.V2.SceneObject _morePanel;
		private Evtero.Scene.V2.BitmapTextSceneObject _timerToStartText;
		private Evtero.Scene.V2.BitmapTextSceneObject _prizeText;
		private Evtero.Scene.V2.BitmapTextSceneObject _rankText;
		private Evtero.Scene.V2.Widgets.ProgressBar _sliderArea;
		private Evtero.Scene.V2.Widgets.Button _readMoreBtn;
		/// <summary>
		/// Called on ReadMoreBtn clicks; null makes the click do nothing.
		/// </summary>
		public System.Action ReadmoreCommand;
		private Evtero.Scene.V2.SceneObject _top3List;
		private Evtero.Scene.V2.SceneObject _allPrizesArea;
		private Evtero.Scene.V2.TtfTextSceneObject _firstPlaceNameText;
		private Evtero.Scene.V2.TtfTextSceneObject _secondPlaceNameText;
		private Evtero.Scene.V2.TtfTextSceneObject _thirdPlaceNameText;
		private Evtero.Scene.V2.SceneObject _iconFirstPlace;
		private Evtero.Scene.V2.BitmapTextSceneObject _firstPlaceInfoText;
		private Evtero.Scene.V2.BitmapTextSceneObject _secondPlaceInfoText;
		private Evtero.Scene.V2.BitmapTextSceneObject _thirdPlaceInfoText;
		private Evtero.Scene.V2.SceneObject _iconSecondPlace;
		private Evtero.Scene.V2.SceneObject _iconThirdPlace;
		private Evtero.Scene.V2.BitmapTextSceneObject _firstPlaceText;
		private Evtero.Scene.V2.BitmapTextSceneObject _secondPlaceText;
		private Evtero.Scene.V2.BitmapTextSceneObject _thirdPlaceText;

		#endregion

		#endregion

		#region Methods

		#region Public Methods

		public Tournaments(Evtero.Scene.V2.SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager)
			                              : base(rootSceneObject, contentManager)
		                              	{
		                              	}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Resolves each field by id. The order matters because several lookups search inside nodes
		/// found a few lines earlier, such as MorePanel inside MoreBtn and the place texts inside
		/// Top3List.
		/// </summary>
		protected override void InitializeComponents()
		{
			_tournaments = _sceneObject.FindById<Evtero.Scene.V2.SceneObject>("Tournaments");
			_moreBtn = _tournaments.FindById<Evtero.Scene.V2.Widgets.Button>("MoreBtn");
			// The lambda checks MoreCommand on every click rather than capturing it now, so a
			// command set after this line still runs and a null one is skipped.
			_moreBtn.Clicked += () => {if (MoreCommand != null) {MoreCommand();}};
			_prizePoolText = _tournaments.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("PrizePoolText");
			_eQ2Btn = _tournaments.FindById<Evtero.Scene.V2.Widgets.Button>("EQ2Btn");
			// Same late-bound pattern as MoreBtn, routed to Eq2Command.
			_eQ2Btn.Clicked += () => {if (Eq2Command != null) {Eq2Command();}};
			_playersCountText = _tournaments.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("PlayersCountText");
			_timerText = _tournaments.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("TimerText");
			_contestLevelsText = _tournaments.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("ContestLevelsText");
			_playersArea = _tournaments.FindById<Evtero.Scene.V2.SceneObject>("PlayersArea");
			_timerMode = _tournaments.FindById<Evtero.Scene.V2.SceneObject>("TimerMode");
			_rankMode = _tournaments.FindById<Evtero.Scene.V2.SceneObject>("RankMode");
			// MorePanel is searched inside the MoreBtn button, not inside the tournaments root, so
			// moving it in the scene tree would break this lookup.
			_morePanel = _moreBtn.FindById<Evtero.Scene.V2.SceneObject>("MorePanel");
			// TimerToStartText lives under TimerMode, and PrizeText and RankText under RankMode,
			// so those parents must be resolved first.
			_timerToStartText = _timerMode.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("TimerToStartText");
			_prizeText = _rankMode.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("PrizeText");
			_rankText = _rankMode.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("RankText");
			// The slider, read-more button, Top3List and AllPrizesArea are all children of
			// MorePanel.
			_sliderArea = _morePanel.FindById<Evtero.Scene.V2.Widgets.ProgressBar>("SliderArea");
			_readMoreBtn = _morePanel.FindById<Evtero.Scene.V2.Widgets.Button>("ReadMoreBtn");
			// Late-bound like the other buttons: ReadmoreCommand is checked at click time.
			_readMoreBtn.Clicked += () => {if (ReadmoreCommand != null) {ReadmoreCommand();}};
			_top3List = _morePanel.FindById<Evtero.Scene.V2.SceneObject>("Top3List");
			_allPrizesArea = _morePanel.FindById<Evtero.Scene.V2.SceneObject>("AllPrizesArea");
			// All top-three names, icons, info texts and place texts are searched inside Top3List.
			_firstPlaceNameText = _top3List.FindById<Evtero.Scene.V2.TtfTextSceneObject>("FirstPlaceNameText");
			_secondPlaceNameText = _top3List.FindById<Evtero.Scene.V2.TtfTextSceneObject>("SecondPlaceNameText");
			_thirdPlaceNameText = _top3List.FindById<Evtero.Scene.V2.TtfTextSceneObject>("ThirdPlaceNameText");
			_iconFirstPlace = _top3List.FindById<Evtero.Scene.V2.SceneObject>("IconFirstPlace");
			_firstPlaceInfoText = _top3List.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("FirstPlaceInfoText");
			_secondPlaceInfoText = _top3List.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("SecondPlaceInfoText");
			_thirdPlaceInfoText = _top3List.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("ThirdPlaceInfoText");
			_iconSecondPlace = _top3List.FindById<Evtero.Scene.V2.SceneObject>("IconSecondPlace");
			_iconThirdPlace = _top3List.FindById<Evtero.Scene.V2.SceneObject>("IconThirdPlace");
			_firstPlaceText = _top3List.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("FirstPlaceText");
			_secondPlaceText = _top3List.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("SecondPlaceText");
			_thirdPlaceText = _top3List.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("ThirdPlaceText");
			
			// Assigned before the base call so DataModel is ready by the time
			// base.InitializeComponents runs.
			DataModel = new TournamentsModel(this);
			base.InitializeComponents();
		}
		
		#endregion

		#region Model

		public TournamentsModel DataModel;

		/// <summary>
		/// Bindable text for the panel. Each property reads and writes through the base Get and Set
		/// under a brace-wrapped key, so the setters take already formatted strings.
		/// </summary>
		public class TournamentsModel : SOLMETOR.Resources.Core.Model
		{
			#region Bindings Keys

			/// <summary>
			/// Key strings are kept in static fields so each property getter and setter uses
			/// exactly the same key.
			/// </summary>
			private static readonly string TimerKey = "{Timer}";
			private static readonly string MinLevelKey = "{MinLevel}";
			private static readonly string MaxLevelKey = "{MaxLevel}";
			private static readonly string FirstPlaceNameKey = "{FirstPlaceName}";
			private static readonly string SecondPlaceNameKey = "{SecondPlaceName}";
			private static readonly string ThirdPlaceNameKey = "{ThirdPlaceName}";
			private static readonly string FirstPlacePointsKey = "{FirstPlacePoints}";
			private static readonly string FirstPlacePrizeKey = "{FirstPlacePrize}";
			private static readonly string SecondPlacePointsKey = "{SecondPlacePoints}";
			private static readonly string SecondPlacePrizeKey = "{SecondPlacePrize}";
			private static readonly string ThirdPlacePointsKey = "{ThirdPlacePoints}";
			private static readonly string ThirdPlacePrizeKey = "{ThirdPlacePrize}";
			private static readonly string FirstPlaceKey = "{FirstPlace}";
			private static readonly string SecondPlaceKey = "{SecondPlace}";
			private static readonly string ThirdPlaceKey = "{ThirdPlace}";
			private static readonly string PrizePoolKey = "{PrizePool}";
			private static readonly string PlayersCountKey = "{PlayersCount}";
			private static readonly string TimerToStartKey = "{TimerToStart}";
			private static readonly string RankKey = "{Rank}";
			private static readonly string PrizeKey = "{Prize}";
			
			#endregion

			#region Bindable Properties

			/// <summary>
			/// Pattern for every property below: the getter returns whatever the last Set stored
			/// under the same key.
			/// </summary>
			public string Timer
			{
				get { return Get(TimerKey); }
				set { Set(TimerKey, value); }
			}

			public string MinLevel
			{
				get { return Get(MinLevelKey); }
				set { Set(MinLevelKey, value); }
			}

			public string MaxLevel
			{
				get { return Get(MaxLevelKey); }
				set { Set(MaxLevelKey, value); }
			}

			public string FirstPlaceName
			{
				get { return Get(FirstPlaceNameKey); }
				set { Set(FirstPlaceNameKey, value); }
			}

			public string SecondPlaceName
			{
				get { return Get(SecondPlaceNameKey); }
				set { Set(SecondPlaceNameKey, value); }
			}

			public string ThirdPlaceName
			{
				get { return Get(ThirdPlaceNameKey); }
				set { Set(ThirdPlaceNameKey, value); }
			}

			public string FirstPlacePoints
			{
				get { return Get(FirstPlacePointsKey); }
				set { Set(FirstPlacePointsKey, value); }
			}

			public string FirstPlacePrize
			{
				get { return Get(FirstPlacePrizeKey); }
				set { Set(FirstPlacePrizeKey, value); }
			}

			public string SecondPlacePoints
			{
				get { return Get(SecondPlacePointsKey); }
				set { Set(SecondPlacePointsKey, value); }
			}

			public string SecondPlacePrize
			{
				get { return Get(SecondPlacePrizeKey); }
				set { Set(SecondPlacePrizeKey, value); }
			}

			public string ThirdPlacePoints
			{
				get { return Get(ThirdPlacePointsKey); }
				set { Set(ThirdPlacePointsKey, value); }
			}

			public string ThirdPlacePrize
			{
				get { return Get(ThirdPlacePrizeKey); }
				set { Set(ThirdPlacePrizeKey, value); }
			}

			public string FirstPlace
			{
				get { return Get(FirstPlaceKey); }
				set { Set(FirstPlaceKey, value); }
			}

			public string SecondPlace
			{
				get { return Get(SecondPlaceKey); }
				set { Set(SecondPlaceKey, value); }
			}

			public string ThirdPlace
			{
				get { return Get(ThirdPlaceKey); }
				set { Set(ThirdPlaceKey, value); }
			}

			public string PrizePool
			{
				get { return Get(PrizePoolKey); }
				set { Set(PrizePoolKey, value); }
			}

			public string PlayersCount
			{
				get { return Get(PlayersCountKey); }
				set { Set(PlayersCountKey, value); }
			}

			public string TimerToStart
			{
				get { return Get(TimerToStartKey); }
				set { Set(TimerToStartKey, value); }
			}

			public string Rank
			{
				get { return Get(RankKey); }
				set { Set(RankKey, value); }
			}

			public string Prize
			{
				get { return Get(PrizeKey); }
				set { Set(PrizeKey, value); }
			}

			#endregion

			public TournamentsModel(Tournaments sceneObject)
				:base(sceneObject)
			{
			}
		}

		#endregion

		#region View State Machine
		
		/// <summary>
		/// Events for the tournaments root; each method sends one string event, and the string has
		/// to match an event defined in the scene's state machine.
		/// </summary>
		public void Tournaments_Contest()
		{
			_tournaments.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("contest"));
		}

		public void Tournaments_ShowMsgNextTournament()
		{
			_tournaments.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_msg_next_tournament"));
		}

		public void Tournaments_Eq2()
		{
			_tournaments.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("eq2"));
		}

		public void Tournaments_Eq2anim()
		{
			_tournaments.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("eq2anim"));
		}

		public void Tournaments_TimerTransitionRank()
		{
			_tournaments.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("timer_transition_rank"));
		}

		/// <summary>
		/// Events for MoreBtn's own state machine; the method name records the node path, and the
		/// up/up2 and dis/dis2 pairs are separate events.
		/// </summary>
		public void Tournaments_MoreBtn_Up()
		{
			_moreBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
		}

		public void Tournaments_MoreBtn_Up2()
		{
			_moreBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up2"));
		}

		public void Tournaments_MoreBtn_Dis()
		{
			_moreBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("dis"));
		}

		public void Tournaments_MoreBtn_Dis2()
		{
			_moreBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("dis2"));
		}

		/// <summary>
		/// Targets ReadMoreBtn inside MorePanel; its "up" event goes to a different state machine
		/// from MoreBtn's "up".
		/// </summary>
		public void Tournaments_MoreBtn_MorePanel_ReadMoreBtn_Up()
		{
			_readMoreBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
		}

		/// <summary>
		/// The Top3List events one, two, three and hide are separate; the caller chooses which to
		/// send, for example from how many ranked players it has.
		/// </summary>
		public void Tournaments_MoreBtn_MorePanel_Top3List_Three()
		{
			_top3List.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("three"));
		}

		public void Tournaments_MoreBtn_MorePanel_Top3List_Two()
		{
			_top3List.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("two"));
		}

		public void Tournaments_MoreBtn_MorePanel_Top3List_One()
		{
			_top3List.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("one"));
		}

		public void Tournaments_MoreBtn_MorePanel_Top3List_Hide()
		{
			_top3List.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide"));
		}

		/// <summary>
		/// EQ2Btn has four events here: showtooltip and hidetooltip, plus up and dis.
		/// </summary>
		public void Tournaments_EQ2Btn_Showtooltip()
		{
			_eQ2Btn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("showtooltip"));
		}

		public void Tournaments_EQ2Btn_Hidetooltip()
		{
			_eQ2Btn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hidetooltip"));
		}

		public void Tournaments_EQ2Btn_Up()
		{
			_eQ2Btn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
		}

		public void Tournaments_EQ2Btn_Dis()
		{
			_eQ2Btn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("dis"));
		}

		/// <summary>
		/// TimerMode has two events, timer_tour and soon_tour; which one applies is up to the
		/// caller.
		/// </summary>
		public void Tournaments_TimerMode_TimerTour()
		{
			_timerMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("timer_tour"));
		}

		public void Tournaments_TimerMode_SoonTour()
		{
			_timerMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("soon_tour"));
		}

		/// <summary>
		/// RankMode has five separate events: rank_1 to rank_3, rank_not_top and rank_no_prize.
		/// Nothing here maps a rank number to one of them, so the caller picks the event that fits
		/// the value it puts into Rank and Prize.
		/// </summary>
		public void Tournaments_RankMode_Rank1()
		{
			_rankMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("rank_1"));
		}

		public void Tournaments_RankMode_Rank2()
		{
			_rankMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("rank_2"));
		}

		public void Tournaments_RankMode_Rank3()
		{
			_rankMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("rank_3"));
		}

		public void Tournaments_RankMode_RankNotTop()
		{
			_rankMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("rank_not_top"));
		}

		public void Tournaments_RankMode_RankNoPrize()
		{
			_rankMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("rank_no_prize"));
		}

		#endregion

		#endregion
	}
}
