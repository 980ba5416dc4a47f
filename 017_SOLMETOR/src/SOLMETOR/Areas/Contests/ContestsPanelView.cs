/*
 * Drives a contests panel: the panel scene is built once, then updated from contest data, a
 * countdown timer and tournament results that callers push in. Init must run before the other
 * methods that touch _panel, because they dereference it. ShowRunningContest stores the contest
 * and installs a timer callback that UpdateTimer runs. IsContestRunning is derived from the stored
 * contest's end time, and it decides whether the More button toggles a details tab or raises
 * OnOpenTournamaniaClicked, and whether a stored win may be shown. Opening the tab installs a
 * touch hook and a swipe filter on the navigator root, and DisposeFilters removes them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SOLMETOR.Areas.EarthQuake;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Tournamania.Model;
using Evtero;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Ext.Scene;
using Evtero.Renderers;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Utils;
using SF.Common;
using SF.Common.Screen;
using SF.Common.UI.Controls;
using SF.Common.UI.ModelView;
using SF.Common.Utils;
using UI.Common;
using SOLMETOR.Areas.MachineScreen.Events;
using SOLMETOR.UI.Controls;
using SF.Common.Network;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Tournamania;
using BRITEVEX.Machines.Tournamania.Controllers;
using BRITEVEX.Machines.Tournamania.View;

namespace SOLMETOR.Areas.Contests
{
    /// <summary>
    /// The instance owns the scene objects it creates in Init, and Dispose detaches and disposes
    /// the wrapper that holds them.
    /// </summary>
    public class ContestsPanelView : ITournamaniaPanelView
    {
        /// <summary>
        /// Holds one contest item per visible player slot; the length is fixed in the constructor
        /// from the screen aspect ratio, and Init fills every slot.
        /// </summary>
        private readonly ContestsItem[] _icons;
        private readonly UIFactory _uiFactory;
        private readonly WebImageLoader _webImageLoader;
        private readonly ScreenSettings _screenSettings;
        private readonly Navigator _navigator;
        private readonly NavigationStack _navigationStack;
        private readonly Game _game;
        private readonly AppEventAggregator _appEventAggregator;
        private readonly GameSession _gameSession;

        private Tournaments _panel;
        private FadeSceneObject _fade;
        private Rectangle _playerIconRectangle;
        private TableView _prizesScroll;
        /// <summary>
        /// Makes Init idempotent; it is set only after the whole scene has been built.
        /// </summary>
        private bool _isInitialized;
        private ContestInfoModel _currentContest;
        /// <summary>
        /// Backing field for IsMoreTabOpened; write it through the property so the panel state and
        /// the filter cleanup stay in step.
        /// </summary>
        private bool _isMoteTabOpened;
        /// <summary>
        /// Contest for which the countdown sound already played, so the sound fires at most once
        /// per contest object.
        /// </summary>
        private ContestInfoModel _playedContest;
        public MachinesEventAggregator EventAggregator { get; set; }
        public GameSession GameSession { get; set; }
        public GamerSettings GamerSettings { get; set; }
        /// <summary>
        /// Set once in the constructor: 5 on narrow screens, 3 on every other aspect type.
        /// </summary>
        public int PlayersOnPanelCount { get; private set; }
        public FadeSceneObject View { get { return _fade; } }
        public bool IsOpen { get; set; }
        public Rectangle GetPlayerIconRectangle { get { return _playerIconRectangle; } }
        /// <summary>
        /// Initialised with an empty delegate so it can be invoked directly without a null check
        /// when nobody has subscribed.
        /// </summary>
        public event Action OnOpenTournamaniaClicked = () => { };
        public event Action<Single> OnStateChange;
        public event Action PlayCountdownSound = () => { };
        public event Action<Single> OnChangeCountdownSoundVolume = v => { };
        public event Action OnConnectToFacebookClicked;
        /// <summary>
        /// Remaining-seconds threshold at which the timer text turns red and the countdown sound is
        /// played.
        /// </summary>
        private const int SecondsToCountdown = 5;
        private TouchHook _touchHook;
        private RectangularSwipeFilter _swipeFilter;
        private DisablerEventFilter _touchFilter;
        /// <summary>
        /// Timer text colour captured in Init; it is restored when a newly shown contest has more
        /// than SecondsToCountdown seconds left.
        /// </summary>
        private Color _timerTextDefaultColor;

        /// <summary>
        /// Passes the volume on to OnChangeCountdownSoundVolume subscribers.
        /// </summary>
        public void ChangeCountdownSoundVolume(Single volume)
        {
            OnChangeCountdownSoundVolume(volume);
        }

        private Boolean IsContestRunning
        {
            // Compares local DateTime.Now with EndTime, and a null contest counts as not running;
            // for example, an EndTime of 12:00 checked at 11:59 is running, and checked at 12:00
            // it is not.
            get { return _currentContest != null && DateTime.Now < _currentContest.EndTime; }
        }

        /// <summary>
        /// Starts as a no-op so UpdateTimer does nothing before a contest is shown;
        /// ShowRunningContest replaces it with a closure over the shown contest.
        /// </summary>
        private Action OnUpdateTimer = () => { };
        private Boolean IsMoreTabOpened
        {
            get { return _isMoteTabOpened; }
            // The panel calls run even when the value is unchanged, so setting false twice replays
            // the closed state and repeats the cleanup.
            set
            {
                if(value)
                {
                    _panel.Tournaments_MoreBtn_Up2();
                }
                else
                {
                    _panel.Tournaments_MoreBtn_Up();
                    // Closing removes the hook and filters that were installed when the tab
                    // opened.
                    DisposeFilters();
                }

                _isMoteTabOpened = value;
            }
        }

        public ContestsPanelView(UIFactory uiFactory, WebImageLoader webImageLoader, ScreenSettings screenSettings, Navigator navigator, NavigationStack navigationStack, Game game, AppEventAggregator appEventAggregator, GameSession gameSession)
        {
            _uiFactory = uiFactory;
            _webImageLoader = webImageLoader;
            _screenSettings = screenSettings;
            _navigator = navigator;
            _navigationStack = navigationStack;
            _game = game;
            _appEventAggregator = appEventAggregator;
            _gameSession = gameSession;

            PlayersOnPanelCount = GetPlayersCountByRatio(_screenSettings.ScreenRatio.Type);
            _icons = new ContestsItem[PlayersOnPanelCount];
        }

        /// <summary>
        /// Narrow aspect ratios have room for 5 player slots; every other type gets 3.
        /// </summary>
        private Int32 GetPlayersCountByRatio(AspectType type)
        {
            switch(type)
            {
                case AspectType.Narrow:
                    return 5;
                default:
                    return 3;
            }
        }

        public void Init()
        {
            if(_isInitialized)
            {
                return;
            }

            _panel = _uiFactory.CreateAndInitialize<Tournaments>();
            // Captured before anything recolours the timer text, so it holds the panel's own
            // default.
            _timerTextDefaultColor = _panel.TimerText.TransformModel.Color;
            // _panel must be assigned before this line, because the setter calls into it.
            IsMoreTabOpened = false;

            // Maps each ContestDistributionModel row to an AllPrizesItemManual view built by the
            // UI factory.
            var dataViewBindingEx = new DataViewBindingEx();
            dataViewBindingEx.Bind<ContestDistributionModel, AllPrizesItemManual>();
            dataViewBindingEx.RegisterViewFactory(_uiFactory.CreateAndInitialize<AllPrizesItemManual>);

            // The prize list table fills AllPrizesArea, and UpdateAllPrizes supplies its rows.
            _prizesScroll = ModelViewUtils.CreateTable(_panel.AllPrizesArea.Game, dataViewBindingEx, _panel.AllPrizesArea.Size, 1);
            // The slider is bound to the prize table and added to the area before the table
            // itself.
            var slider = SolmetorMvcUtils.CreateSliderForScroll(_uiFactory, _prizesScroll, _panel.SliderArea);
            _panel.AllPrizesArea.AddChild(slider);

            _prizesScroll.Initialize();
            _panel.AllPrizesArea.AddChild(_prizesScroll);

            // While a contest runs, the More button toggles the details tab, locks the info panel
            // to the new state and hides it; with no running contest it forces the tab closed and
            // raises OnOpenTournamaniaClicked instead.
            _panel.MoreCommand = () =>
                                 {
                                     _appEventAggregator.UISound.OnNext("spin_click");

                                     if(IsContestRunning)
                                     {
                                         IsMoreTabOpened = !IsMoreTabOpened;

                                         // EventAggregator is a settable property and may be
                                         // unset, so the info-panel messages are skipped in that
                                         // case.
                                         if(EventAggregator != null)
                                         {
                                             EventAggregator.LockInfoPanel.OnNext(IsMoreTabOpened);
                                             EventAggregator.HideInfoPanel.OnNext(Unit.Nothing);
                                         }

                                         if(IsMoreTabOpened)
                                         {
                                             // A fresh hook is built on every opening; the
                                             // previous one was disposed and nulled when the tab
                                             // closed. Its Canceled event closes the tab through
                                             // HideMorePanel.
                                             _touchHook = new TouchHook("Contest", _navigator, _navigationStack, _game.Platform.GameThreadEnvironment, _panel.MoreBtnPanel);
                                             _touchHook.Canceled += HideMorePanel;
                                             _touchHook.Add(true);

                                             // Added to the navigator root in Outside mode with
                                             // MoreBtnPanel as its rectangle; DisposeFilters
                                             // removes it again.
                                             _swipeFilter = new RectangularSwipeFilter(RectangularTouchFilter.Mode.Outside, _panel.MoreBtnPanel);
                                             _navigator.Root.EventFilters.Add(_swipeFilter);
                                         }
                                     }
                                     else
                                     {
                                         IsMoreTabOpened = false;
                                         OnOpenTournamaniaClicked();
                                     }
                                 };

            // The panel is wrapped in a fade object with fading disabled; View returns this
            // wrapper, and Dispose detaches it.
            _fade = new FadeSceneObject(_panel.Game, 0.75f) { FadeEnabled = false };
            _fade.AddChild(_panel);

            // Horizontal row that holds the player icons.
            var players = new LinearLayout(_panel.Game, Evtero.Ext.LinearLayout.Direction.Horizontal);
            for(var i = 0; i < PlayersOnPanelCount; i++)
            {
                var playerIcon = _uiFactory.CreateAndInitialize<ContestsItem>();
                playerIcon.WebImage = new WebImageSceneObject(playerIcon.Game, _webImageLoader, true);
                playerIcon.Mode_Show();
                playerIcon.Mode.IsTouchable = true;
                // On touch-up, every other icon is collapsed and then this one is toggled. The
                // lambda captures the loop-local playerIcon, so each handler refers to its own
                // icon.
                playerIcon.Mode.TouchEvent += (o, touch) =>
                                              {
                                                  if(!(touch is UpEvent)) return;
                                                  // The loop has filled every slot of _icons by the
                                                  // time Init returns, so no element is null here.
                                                  foreach(var o1 in _icons)
                                                  {
                                                      if(o1 != playerIcon) o1.Collapse();
                                                  }

                                                  playerIcon.Tuggle();
                                              };
                _icons[i] = playerIcon;
                players.Add(playerIcon);
            }

            // Avatar images for the top three; UpdateTop3 gives each one either a URL or a sprite
            // sheet.
            _panel.FirstPlace = new WebImageSceneObject(_panel.Game, _webImageLoader, true);
            _panel.SecondPlace = new WebImageSceneObject(_panel.Game, _webImageLoader, true);
            _panel.ThirdPlace = new WebImageSceneObject(_panel.Game, _webImageLoader, true);

            // Read more raises the same event as the More button does when no contest is running.
            _panel.ReadmoreCommand = () => { OnOpenTournamaniaClicked(); };
            _panel.PlayersArea.AddChild(players);

            // Needs _panel and the player row to exist, so it runs after the scene is built.
            ShowDefaultTournamentPanel();

            _isInitialized = true;
        }

        /// <summary>
        /// Running switches the panel into its contest layout. The other listed modes reset the
        /// panel to the default layout only when the stored contest is not running. Modes that are
        /// not listed leave the panel unchanged.
        /// </summary>
        public async void ShowState(ContestPanelMode mode, Boolean isContestRunning)
        {
            switch(mode)
            {
                case ContestPanelMode.Running:
                    _panel.Tournaments_Contest();
                    break;
                case ContestPanelMode.Announce:
                case ContestPanelMode.Idle:
                case ContestPanelMode.Finished:
                case ContestPanelMode.Closed:
                case ContestPanelMode.NoTierAvailable:
                    if(!IsContestRunning)
                    {
                        IsMoreTabOpened = false;
                        ShowDefaultTournamentPanel();
                    }

                    break;
            }
        }

        /// <summary>
        /// Last tournament result waiting to be shown; ShowRunningContest, Reset and a running
        /// contest in SetTournamentValue clear it.
        /// </summary>
        private HistoryItemLight prevWin;

        /// <summary>
        /// Stores the result and shows it through SetTournamentValue, inside the callback passed to
        /// the panel's WithEarthQuake.
        /// </summary>
        public void TournamaniaServiceOnTournamentWon(HistoryItemLight historyItemLight)
        {
            _panel.WithEarthQuake(_gameSession, true, () =>
                                                      {
                                                          prevWin = historyItemLight;
                                                          SetTournamentValue();

                                                      });
        }

        /// <summary>
        /// Returns true only when a stored win was shown. A running contest discards the stored win
        /// and returns false. Ranks 1 to 3 each get their own layout; any other rank with a
        /// positive amount gets the not-top layout, and otherwise the no-prize layout. For example,
        /// rank 5 with amount 0 gives RankNoPrize, and rank 2 with amount 0 still gives Rank2.
        /// </summary>
        private Boolean SetTournamentValue()
        {
            if(IsContestRunning)
            {
                prevWin = null;
                return false;
            }
            if(prevWin != null)
            {
                if(prevWin.rank == 1)
                {
                    _panel.Tournaments_RankMode_Rank1();
                }
                else if(prevWin.rank == 2)
                {
                    _panel.Tournaments_RankMode_Rank2();
                }
                else if(prevWin.rank == 3)
                {
                    _panel.Tournaments_RankMode_Rank3();
                }
                else if(prevWin.amount > 0)
                {
                    _panel.Tournaments_RankMode_RankNotTop();
                }
                else
                {
                    _panel.Tournaments_RankMode_RankNoPrize();
                }

                // Rank and prize texts are written for every layout, including no-prize.
                _panel.DataModel.Rank = prevWin.rank.ToCommaSeparatedString();
                _panel.DataModel.Prize = prevWin.amount.ToCommaSeparatedString();
                // The timer-to-rank transition plays only when the PromoScreen feature is off; the
                // layout and texts are set either way.
                if(!_gameSession.IsFeatureEnabled(GameFeature.PromoScreen))
                {
                    _panel.Tournaments_TimerTransitionRank();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the next-tournament message and the soon timer mode, then overlays the stored win
        /// if there is one and no contest is running.
        /// </summary>
        private void ShowDefaultTournamentPanel()
        {
            _panel.WithEarthQuake(_gameSession, false, () =>
                                                {
                                                    _panel.Tournaments_ShowMsgNextTournament();
                                                    _panel.Tournaments_TimerMode_SoonTour();
                                                    SetTournamentValue();
                });
        }

        /// <summary>
        /// Runs when the touch hook is canceled: it closes the tab, plays the click sound and
        /// unlocks the info panel by passing the now-false state.
        /// </summary>
        private void HideMorePanel()
        {
            IsMoreTabOpened = false;
            _appEventAggregator.UISound.OnNext("spin_click");
            if(EventAggregator != null)
            {
                EventAggregator.LockInfoPanel.OnNext(IsMoreTabOpened);
            }
            // The setter above already nulled the hook, so this pass only repeats the filter
            // removals.
            DisposeFilters();
        }

        private void DisposeFilters()
        {
            if(_touchHook != null)
            {
                // Unsubscribes before disposing, then nulls the field so later calls skip the hook
                // branch.
                _touchHook.Canceled -= HideMorePanel;
                _touchHook.Dispose();
                _touchHook = null;
            }

            if(_swipeFilter != null)
            {
                // The field stays assigned; only the filter's entry in the root list is removed.
                _navigator.Root.EventFilters.Remove(_swipeFilter);
            }

            if(_touchFilter != null)
            {
                _navigator.Root.EventFilters.Remove(_touchFilter);
            }
        }

        /// <summary>
        /// Runs the callback that ShowRunningContest installed most recently, or does nothing.
        /// </summary>
        public void UpdateTimer()
        {
            OnUpdateTimer();
        }

        public void SetMaintenanceMode()
        {
        }

        public void MenuPanelOnHide()
        {
        }

        public void SetTopMostView(SceneObject topMostView)
        {
        }

        /// <summary>
        /// Removes the filters before disposing the view. The null-conditionals cover a Dispose
        /// that comes before Init, when no view exists yet.
        /// </summary>
        public void Dispose()
        {
            DisposeFilters();
            View?.ExtractedFromParent();
            View?.Dispose();
        }

        /// <summary>
        /// Writes the start-time text and shows the stored win, falling back to the next-tournament
        /// message. Then it picks the timer layout: the running timer when active is true,
        /// otherwise the soon layout.
        /// </summary>
        public void SetCountdownMode(String time, Boolean active = false)
        {
            _panel.DataModel.TimerToStart = time;
            if(!SetTournamentValue()) _panel.Tournaments_ShowMsgNextTournament();

            if(!active)
            {
                _panel.Tournaments_TimerMode_SoonTour();
            }
            else
            {
                _panel.Tournaments_TimerMode_TimerTour();
            }
        }

        public void SetMinLevel(int minLevel, bool isEnough, bool useShortTextForm)
        {
        }

        /// <summary>
        /// A null contest clears the current contest and sets the timer callback to do nothing
        /// until a contest is shown again.
        /// </summary>
        public void ShowRunningContest(ContestInfoModel currentContest)
        {
            if(currentContest == null)
            {
                _currentContest = null;
                OnUpdateTimer = () => { };
                return;
            }

            // The closure captures the argument, not _currentContest, so each tick reads LeftToEnd
            // from this contest until another call replaces the callback. The hh format is the
            // hours component only, so 1 day 2 hours shows 02:00:00.
            OnUpdateTimer = () =>
                            {
                                _panel.DataModel.Timer = currentContest.LeftToEnd.ToString(@"hh\:mm\:ss");
                                // The cast truncates, so the sound fires only on a tick whose
                                // whole seconds equal 5, and only once per contest object. Ticks
                                // at 5.9 s fire; ticks at 6.2 s and then 4.8 s skip the sound.
                                if((Int32)currentContest.LeftToEnd.TotalSeconds == SecondsToCountdown && currentContest != _playedContest)
                                {
                                    _panel.TimerText.TransformModel.Color = Color.Red;
                                    _playedContest = currentContest;
                                    PlayCountdownSound();
                                }

                                // Keeps the text red on every tick at or below the threshold,
                                // including negative values after the end has passed.
                                if(currentContest.LeftToEnd.TotalSeconds <= SecondsToCountdown)
                                {
                                    _panel.TimerText.TransformModel.Color = Color.Red;
                                }
                            };

            // At or below the threshold the old colour stays, and the UpdateTimer call below turns
            // it red.
            if(currentContest.LeftToEnd.TotalSeconds > SecondsToCountdown)
            {
                _panel.TimerText.TransformModel.Color = _timerTextDefaultColor;
            }

            ShowPlayers(currentContest);

            _panel.DataModel.PrizePool = currentContest.Prize.ToShortenedString(6, "#,0", true);
            _panel.DataModel.PlayersCount = currentContest.TotalPlayers.ToCommaSeparatedString();
            // MinLevel clamps LevelFrom into [1, LevelTo] and MaxLevel clamps LevelTo into
            // [LevelFrom, 999]. For example, LevelFrom 0 and LevelTo 50 give 1 and 50, while
            // LevelFrom 10 and LevelTo 1200 give 10 and 999.
            _panel.DataModel.MinLevel = MathHelper.Clamp(currentContest.LevelFrom, 1, currentContest.LevelTo).ToString(CultureInfo.InvariantCulture);
            _panel.DataModel.MaxLevel = MathHelper.Clamp(currentContest.LevelTo, currentContest.LevelFrom, 999).ToString(CultureInfo.InvariantCulture);

            // The icon rectangle is updated only when the current player is among Players at an
            // index below PlayersOnPanelCount.
            var playerIndex = Array.FindIndex(currentContest.Players, pl => pl.IsMe);
            if(playerIndex >= 0 && playerIndex < _icons.Length)
            {
                var playerIcon = _icons[playerIndex];
                // Uses the icon's world position and size at the moment of this call.
                _playerIconRectangle = new Rectangle(playerIcon.TransformModel.WorldPosition, playerIcon.Size);
            }

            UpdateTop3(currentContest.Top3);

            UpdateAllPrizes(currentContest.PrizeDistribution);

            // Runs the new callback at once, so the timer text and colour are current without
            // waiting for the next tick.
            UpdateTimer();

            // Assigned after the panel is updated; from here IsContestRunning checks this
            // contest's end time.
            _currentContest = currentContest;

            // Drops any win received earlier, so it is not shown over the running contest.
            prevWin = null;

        }

        /// <summary>
        /// The Idle path resets the panel only when no stored contest is running; the stored win is
        /// cleared afterwards either way.
        /// </summary>
        public void Reset()
        {
            ShowState(ContestPanelMode.Idle, false);
            prevWin = null;
        }

        private void UpdateAllPrizes(List<ContestDistributionModel> prizeDistribution)
        {
            // Replaces the whole list model, so the table shows exactly the rows passed in.
            _prizesScroll.DataModel = new SimpleListModel<ContestDistributionModel>(prizeDistribution);
        }

        /// <summary>
        /// Picks the list layout by length: 1, 2 or 3 entries get their own layout, and anything
        /// else, including empty or more than 3, hides the list. It then fills the slots in order
        /// and stops at the array's end, so with 4 entries the list is hidden but the first three
        /// slots are still filled. Standalone players get a sprite sheet; the others get an avatar
        /// URL sized to the first-place image.
        /// </summary>
        private void UpdateTop3(ContestUserInfoModel[] top3)
        {
            if(top3.Length == 1)
            {
                _panel.Tournaments_MoreBtn_MorePanel_Top3List_One();
            }
            else if(top3.Length == 2)
            {
                _panel.Tournaments_MoreBtn_MorePanel_Top3List_Two();
            }
            else if(top3.Length == 3)
            {
                _panel.Tournaments_MoreBtn_MorePanel_Top3List_Three();
            }
            else
            {
                _panel.Tournaments_MoreBtn_MorePanel_Top3List_Hide();
            }

            if(top3.Length < 1) return;

            var first = top3[0];
            _panel.DataModel.FirstPlace = "1";
            _panel.DataModel.FirstPlaceName = first.Name;
            _panel.DataModel.FirstPlacePoints = first.Score.ToCommaSeparatedString();
            _panel.DataModel.FirstPlacePrize = first.Prize.ToShortenedString(6, "#,0", true);
            if(first.IsStandalone)
            {
                _panel.FirstPlace.NormalSpriteRenderer.SpriteFrameSheet = first.StandaloneAvatar;
            }
            else
            {
                _panel.FirstPlace.Url = first.GetAvatarForSize(_panel.FirstPlace.Size);
            }

            if(top3.Length < 2) return;

            var second = top3[1];
            _panel.DataModel.SecondPlace = "2";
            _panel.DataModel.SecondPlaceName = second.Name;
            _panel.DataModel.SecondPlacePoints = second.Score.ToCommaSeparatedString();
            _panel.DataModel.SecondPlacePrize = second.Prize.ToShortenedString(6, "#,0", true);
            if(second.IsStandalone)
            {
                _panel.SecondPlace.NormalSpriteRenderer.SpriteFrameSheet = second.StandaloneAvatar;
            }
            else
            {
                _panel.SecondPlace.Url = second.GetAvatarForSize(_panel.FirstPlace.Size);
            }

            if(top3.Length < 3) return;

            var third = top3[2];
            _panel.DataModel.ThirdPlace = "3";
            _panel.DataModel.ThirdPlaceName = third.Name;
            _panel.DataModel.ThirdPlacePoints = third.Score.ToCommaSeparatedString();
            _panel.DataModel.ThirdPlacePrize = third.Prize.ToShortenedString(6, "#,0", true);
            if(third.IsStandalone)
            {
                _panel.ThirdPlace.NormalSpriteRenderer.SpriteFrameSheet = third.StandaloneAvatar;
            }
            else
            {
                _panel.ThirdPlace.Url = third.GetAvatarForSize(_panel.FirstPlace.Size);
            }
        }

        /// <summary>
        /// Fills slots from Players in order up to PlayersOnPanelCount, then clears the remaining
        /// slots with null. For example, 1 player on 3 slots sets slot 0 and clears slots 1 and 2,
        /// while 5 players on 3 slots show only the first 3.
        /// </summary>
        private void ShowPlayers(ContestInfoModel contestInfo)
        {
            for(var i = 0; i < contestInfo.Players.Length && i < PlayersOnPanelCount; i++)
            {
                _icons[i].SetData(contestInfo.Players[i]);
            }

            for(var i = contestInfo.Players.Length; i < PlayersOnPanelCount; i++)
            {
                _icons[i].SetData(null);
            }
        }
    }
}
