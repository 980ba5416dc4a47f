/*
 * Drives an in-game tournament panel: a collapsible tube that places the player's own icon by
 * rank, up to three player icons, a prize pool, a timer, and a pop-up menu with top-three,
 * all-prizes and game-switch pages. The owner calls SetTopMostView before ShowState, because
 * ShowState reads the holder that SetTopMostView creates. ShowState picks which sub-panel the
 * container shows. ShowRunningContest takes a ContestInfoModel, fills the icons, texts and tube
 * from it, and passes it on to the nested MenuHandler. MenuHandler owns the menu's open flag and
 * page mode, and while open it sits on the NavigationStack so back presses reach Cancel; it
 * reports opening and closing through StateChanged, which the panel turns into closing every
 * player icon and raising MenuChanged. Visual changes go through the state_comands methods, each
 * sending a named string event to a scene object's state machine.
 */
using System;
using System.Collections.Generic;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Utils;
using SF.Common;
using SF.Common.Screen;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.UI.ModelView;
using SF.Common.Utils;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Tournamania.Model;
using BRITEVEX.Shared.Utils;

namespace BRITEVEX.Machines.Tournamania.View
{

    [SceneResource("IngameTournamania/sceneTournamaniaPanel@.object")]
    public partial class TournamaniaGamePanel : UIControl
    {
        public partial class MenuHandler : ICancallable, IAcceptable, IDisposable
        {
            /// <summary>
            /// Owning panel; the handler reads its scene fields and calls its state commands
            /// directly.
            /// </summary>
            private TournamaniaGamePanel P;
            private readonly UIFactory _uiFactory;
            private readonly NavigationStack _navigationStack;
            /// <summary>
            /// True between OpenMenu and CloseMenu, and exactly while the handler is registered on
            /// the navigation stack.
            /// </summary>
            private bool _isMenuOpen;
            private ContestInfoModel _ci;
            /// <summary>
            /// Which red-panel page is shown; reset to Normal each time the menu opens or Cancel
            /// backs out of a page.
            /// </summary>
            private ContestMenuMode MenuMode;
            private TournamaniaTopUser[] _top3UserIcons;
            private TableView _prizesScroll;
            private TableView _switchGamesScroll;
            /// <summary>
            /// Set from the games list in UpdateSwitchGames; while false the switch button is
            /// disabled and untouchable.
            /// </summary>
            private bool _isGameSwitchPossible;

            /// <summary>
            /// Events start with empty handlers, so they can be raised without a null check.
            /// </summary>
            public event Action OpenTournamania = () => { };
            public event Action<bool> StateChanged = b => { };

            /// <summary>
            /// Wires the more and back buttons to the same toggle, the three page buttons to their
            /// modes and the Tournamania button to OpenTournamania. It then builds the page widgets
            /// once; Update later only swaps their data.
            /// </summary>
            public MenuHandler(TournamaniaGamePanel tournamaniaGamePanel, UIFactory uiFactory, NavigationStack navigationStack)
            {
                _uiFactory = uiFactory;
                _navigationStack = navigationStack;
                P = tournamaniaGamePanel;
                P._moreBtn.Clicked += MoreBtnOnClicked;
                P._backBtn.Clicked += MoreBtnOnClicked;
                P._menuAllPrizesBtn.Clicked += OnAllPrizesMenuOpen;
                P._menuSwitchGameBtn.Clicked += OnSwitchGameMenuOpen;
                P._menuTop3Btn.Clicked += OnTop3MenuOpen;
                P._menuTournamania.Clicked += () => OpenTournamania();
                CreateTop3();
                CreateAllPrizes();
                CreateSwitchGames();
            }

            private void CreateSwitchGames()
            {
                // One-column grid of game icons whose data model is replaced by UpdateSwitchGames.
                _switchGamesScroll = MvcUtils.CreateStaticGrid<SwitchGameIcon, GameIconViewModel>(_uiFactory, P._placeItemChooseGame, 1);
                _switchGamesScroll.DefaultColumnResizeMode = ResizeMode.ConstantScale;
                _switchGamesScroll.SetColumnResizeMode(0, ResizeMode.ConstantScale);
            }

            private void CreateAllPrizes()
            {
                // Empty scroll list for the prize distribution, with its scroll bar placed in the
                // scroll bar container; UpdateAllPrizes supplies the rows.
                _prizesScroll = MvcUtils.CreateEmptyScroll<TournamaniaAllPrizeItem, ContestDistributionModel>(_uiFactory, P._placeItemAllPrizes, P._scrollBarContainer, P.ContentManager, 1);
                // Tints the first child's first child of the scroll bar container black at alpha
                // 96.
                P._scrollBarContainer.GetFirstChild<SceneObject>().GetFirstChild<SceneObject>().TransformModel.Color = new Color(0, 0, 0, 96);

            }

            /// <summary>
            /// Resets the all-prizes and top-three buttons to up and refreshes the switch button,
            /// then marks the button for the current mode as selected and shows the matching
            /// red-panel page; Normal shows the empty page. The reset comes first so only one
            /// button ends up selected.
            /// </summary>
            private void UpdateMenuButtons()
            {
                P.MenuAllPrizesBtn_Up();
                P.MenuTop3Btn_Up();
                UpdateSwitchButton();

                switch (MenuMode)
                {
                    case ContestMenuMode.Normal:
                        P.RedPanel_ShowEmpty();
                        break;
                    case ContestMenuMode.AllPrizesOpen:
                        P.MenuAllPrizesBtn_Selected();
                        P.RedPanel_ShowAllPrizes();
                        break;
                    case ContestMenuMode.Top3Open:
                        P.MenuTop3Btn_Selected();
                        P.RedPanel_ShowTop3();
                        break;
                    case ContestMenuMode.SwitchGamesOpen:
                        P.MenuSwitchGameBtn_Selected();
                        P.RedPanel_ShowChooseGame();
                        break;
                }
            }

            /// <summary>
            /// The page handlers only change MenuMode and redraw; opening or closing the menu is
            /// left to the toggle.
            /// </summary>
            private void OnTop3MenuOpen()
            {
                MenuMode = ContestMenuMode.Top3Open;
                UpdateMenuButtons();
            }

            private void OnSwitchGameMenuOpen()
            {
                MenuMode = ContestMenuMode.SwitchGamesOpen;
                UpdateMenuButtons();
            }
            private void OnAllPrizesMenuOpen()
            {
                MenuMode = ContestMenuMode.AllPrizesOpen;
                UpdateMenuButtons();
            }

            /// <summary>
            /// Entry point for the prize-pool touch. That touch target is made untouchable while
            /// the menu is open (see OpenMenu), so from there the toggle opens the menu, which
            /// resets to Normal, and the all-prizes page is then selected.
            /// </summary>
            public void OnPrizePoolClick()
            {
                MoreBtnOnClicked();
                OnAllPrizesMenuOpen();
            }

            /// <summary>
            /// Shared by the more and back buttons, so either one opens a closed menu and closes an
            /// open one.
            /// </summary>
            private void MoreBtnOnClicked()
            {
                if (!_isMenuOpen)
                {
                    OpenMenu();
                }
                else
                {
                    CloseMenu();
                }
            }

            /// <summary>
            /// Undoes OpenMenu. It leaves the navigation stack so back presses stop reaching
            /// Cancel, hides menu and shadow, and passes true to BlockPanelTouchEvents, which makes
            /// the player icons, prize pool and close button touchable again. It does nothing when
            /// already closed, so Dispose can call it unconditionally.
            /// </summary>
            public void CloseMenu()
            {
                if (_isMenuOpen)
                {
                    _navigationStack.Unregister(this);
                    _isMenuOpen = false;
                    P.Menu_HideMenu();
                    P.BlackShadow_HideShadow();
                    P.BlockPanelTouchEvents(true);
                    StateChanged(_isMenuOpen);
                }
            }
             
            /// <summary>
            /// Registers first so a back press while open reaches Cancel. CloseRedPanelMenu then
            /// resets the page to Normal and shows menu and shadow, and passing false to
            /// BlockPanelTouchEvents makes the icons, prize pool and close button under the menu
            /// ignore touches.
            /// </summary>
            private void OpenMenu()
            {
                if(!_isMenuOpen)
                {
                    _navigationStack.Register(this);
                    _isMenuOpen = true;
                    CloseRedPanelMenu();
                    P.BlockPanelTouchEvents(false);
                    // The panel answers by closing every player icon and raising MenuChanged.
                    StateChanged(_isMenuOpen);
                }
            }

            /// <summary>
            /// Returns to the plain menu without closing it: mode Normal, empty red panel, menu and
            /// shadow shown.
            /// </summary>
            private void CloseRedPanelMenu()
            {
                MenuMode = ContestMenuMode.Normal;
                UpdateMenuButtons();
                P.Menu_ShowMenu();
                P.BlackShadow_ShowShadow();
            }

            /// <summary>
            /// _ci is stored before UpdateAllPrizes, because its SetLevel reads the level range
            /// from the stored model.
            /// </summary>
            public void Update(ContestInfoModel ci)
            {
                _ci = ci;
                UpdateTop3(ci.Top3);
                UpdateAllPrizes(ci.PrizeDistribution);
                UpdateSwitchGames(ci.Games);
            }

            private void UpdateSwitchGames(GameIconViewModel[] games)
            {
                // An empty games array disables the switch button; any game enables it.
                _isGameSwitchPossible = games.Length != 0;
                UpdateSwitchButton();
                // The grid always gets an eight-slot array, with null in slots that have no game.
                _switchGamesScroll.DataModel = new WrappedListModel<GameIconViewModel>(CustomLayout(games), 2);              
            }

            /// <summary>
            /// places the first four games in the even slots and the next four in the odd slots
            /// </summary>
            /// <returns>list of up to 8 games laid out for the grid</returns>
            /// <param name="games">games list from the server</param>
            public GameIconViewModel[] CustomLayout(GameIconViewModel[] games)
            {
                // Example: with six games, games 0 to 3 land in slots 0, 2, 4 and 6, games 4 and 5
                // land in slots 1 and 3, and slots 5 and 7 stay null. Games past the eighth are
                // dropped, and an empty input gives eight nulls.
                var sortGames = new GameIconViewModel[8];

                for (var i = 0; i < Math.Min(games.Length, 8); i++)
                {
                    if (i < 4)
                    {
                        sortGames[i * 2] = games[i];
                    }
                    else
                    {
                        sortGames[(i - 4) * 2 + 1] = games[i];
                    }
                }
                return sortGames;
            }

            /// <summary>
            /// When switching is possible, the button keeps its selected look if the switch page is
            /// open, so a data refresh through UpdateSwitchGames does not drop the selection of an
            /// open page.
            /// </summary>
            private void UpdateSwitchButton()
            {
                if (!_isGameSwitchPossible)
                {
                    P.MenuSwitchGameBtn_Dis();
                    P._menuSwitchGameBtn.IsTouchable = false;
                }
                else
                {
                    if (MenuMode == ContestMenuMode.SwitchGamesOpen)
                    {
                        P.MenuSwitchGameBtn_Selected();
                    } else
                    {
                        P.MenuSwitchGameBtn_Up();
                    }
                    P._menuSwitchGameBtn.IsTouchable = true;
                }
            } 

            private void UpdateAllPrizes(List<ContestDistributionModel> prizeDistribution)
            {
                // The level text is refreshed together with the prize list, from the model stored
                // in Update.
                SetLevel();
                _prizesScroll.DataModel = new SimpleListModel<ContestDistributionModel>(prizeDistribution);
            }

            private void SetLevel()
            {
                // Example: LevelFrom 10 and LevelTo 20 give "Level: 10 - 20".
                P._levelRange.Text = string.Format("Level: {0} - {1}", _ci.LevelFrom, _ci.LevelTo);
            }

            /// <summary>
            /// Fills one icon per entry and hides the rest, so with two entries the third icon is
            /// hidden. Expects at most three entries, one per icon.
            /// </summary>
            private void UpdateTop3(ContestUserInfoModel[] top3)
            {
                for (var i = 0; i < top3.Length; i++)
                {
                    _top3UserIcons[i].SetData(top3[i]);
                    _top3UserIcons[i].Hidden = false;
                }
                for (var i = top3.Length; i < 3; i++)
                {
                    _top3UserIcons[i].Hidden = true;
                }
            }

            /// <summary>
            /// Reached through the navigation stack while registered. With a page open, the first
            /// call only returns to the plain menu; the next call, now in Normal mode, closes the
            /// menu.
            /// </summary>
            public void Cancel()
            {
                if (_isMenuOpen && MenuMode != ContestMenuMode.Normal)
                {
                    CloseRedPanelMenu();
                }
                else
                {
                    CloseMenu();
                }
            }

            /// <summary>
            /// Closing also unregisters the handler, so a disposed handler is not left on the
            /// navigation stack.
            /// </summary>
            public void Dispose()
            {
                CloseMenu();
            }

            public void Accept()
            {
            }
        }

        /// <summary>
        /// Number of player icon slots in the layout, and the bound up to which ShowPlayers pads
        /// with null.
        /// </summary>
        private const int PlayersCount = 3;
        private ContestInfoModel _ci;
        /// <summary>
        /// Drives the timer text and green line; only the constructor that takes ScreenSettings
        /// creates it.
        /// </summary>
        private TournamentProgress _progress;
        private bool _isPanelOpen;
        /// <summary>
        /// Width the open panel covers: 0 when minimized, derived from the container width when
        /// maximized.
        /// </summary>
        public float CoveredWidth;

        /// <summary>
        /// The player's own icon on the tube; SetTopMostView gives it a parent.
        /// </summary>
        private TournamaniaOnTubeIcon _myIconHandler;
        private TournamaniaPlayerIcon[] _icons = new TournamaniaPlayerIcon[PlayersCount];
        private MenuHandler _menuHandler;
        private SoundPlayerSceneObject _tick;
        private LinearLayout _layoutPanel;
        /// <summary>
        /// Null until SetTopMostView runs; ShowState reads it.
        /// </summary>
        private SceneObject _userIconHolder;
        private readonly AspectType _aspect;
        public event Action ConnectToFacebookClicked = () => { };

        public event Action StateChanged = () => { };
        public event Action OpenTournamaniaClicked = () => { };
        public event Action<bool> MenuChanged = b => { };

        /// <summary>
        /// Acts only when the value changes. Both branches already set _isPanelOpen and raise
        /// StateChanged; the assignment after them stores the same value.
        /// </summary>
        public bool IsOpen
        {
            get { return _isPanelOpen; }
            set
            {
                if (value != _isPanelOpen)
                {
                    if (value)
                    {
                        MaximizePanel();
                    }
                    else
                    {
                        MinimizePanel();
                    }
                    _isPanelOpen = value;
                }
            }
        }

        /// <summary>
        /// Requires ShowRunningContest to have run and a player in _ci.Players with IsMe set.
        /// Layout child i is taken as the icon that ShowPlayers fed Players[i], since the icons
        /// were added in order. Parent models are refreshed before WorldPosition is read, and the
        /// coordinates are truncated to int.
        /// </summary>
        public Rectangle GetPlayerIconRectangle
        {
            get
            {
                int index = Array.FindIndex(_ci.Players, pl => pl.IsMe);
                var player = (TournamaniaPlayerIcon)_layoutPanel.Children[index];

                player.UpdateModelsForAllParents();
                return new Rectangle((int)player.TransformModel.WorldPosition.X, (int)player.TransformModel.WorldPosition.Y, player.Size.Width, player.Size.Height);
            }
        }

        /// <summary>
        /// Chains to the other constructor, which does all the wiring, then stores the aspect type
        /// and builds TournamentProgress on the timer text and green line.
        /// </summary>
        public TournamaniaGamePanel(SceneObject rootSceneObject, UIFactory uiFactory, NavigationStack navigationStack, ScreenSettings screenSettings, IHierarchicContentManager contentManager) : this(rootSceneObject, uiFactory, navigationStack, contentManager)
        {
            _aspect = screenSettings.ScreenRatio.Type;
            _progress = new TournamentProgress(_timerTxt, _greenLine, _aspect);
        }

        /// <summary>
        /// The body uses the scene fields set in InitializeComponents, so those lookups must be
        /// done before it runs.
        /// </summary>
        public TournamaniaGamePanel(SceneObject rootSceneObject, UIFactory uiFactory, NavigationStack navigationStack , IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
            _redPanel.AcceptAllTouchEvent();
            _panelsContainer.AcceptAllTouchEvent();

            _connectBtn.Clicked += () => ConnectToFacebookClicked();
            // The open, close and OK buttons call MaximizePanel and MinimizePanel directly rather
            // than through IsOpen; those methods set _isPanelOpen themselves.
            _openBtn.Clicked += MaximizePanel;
            _closeBtn.Clicked += MinimizePanel;
            _okBtn.Clicked += MinimizePanel;

            _layoutPanel = new LinearLayout(Game, LinearLayout.Direction.Horizontal);

            for (var i = 0; i < PlayersCount; i++)
            {
                // playerIcon is declared inside the loop, so each Opened handler captures its own
                // icon.
                var playerIcon = uiFactory.CreateAndInitialize<TournamaniaPlayerIcon>();
                playerIcon.Opened += () => PlayerIconOnOpened(playerIcon);
                _icons[i] = playerIcon;
                _layoutPanel.Add(playerIcon);
            }             
            _placeItem.AddChild(_layoutPanel);   
            // Created here but not parented until SetTopMostView.
            _myIconHandler = uiFactory.CreateAndInitialize<TournamaniaOnTubeIcon>();          
            // The handler's constructor wires this panel's menu buttons and builds its page
            // widgets.
            _menuHandler = new MenuHandler(this, uiFactory, navigationStack);
            _menuHandler.OpenTournamania += () => OpenTournamaniaClicked();
            _menuHandler.StateChanged += MenuHandlerOnStateChanged;
            _lTButton.Clicked += () => OpenTournamaniaClicked();
            // Reacts only to UpEvent, so one press and release runs OnPrizePoolClick once.
            _touchObjectPrizePool.TouchEvent += (o, t) =>
            {
                if(t is UpEvent)
                {                   
                    _menuHandler.OnPrizePoolClick();
                }
            };
            _touchObjectPrizePool.IsTouchable = true;
            // Tick sound for UpdateTimer: the first SoundPlayerSceneObject child of the TickSound
            // object.
            _tick = _tickSound.GetFirstChild<SoundPlayerSceneObject>();
        }

        public MenuHandler TournamentMenuHandler
        {
            get { return _menuHandler; }
        }

        /// <summary>
        /// Every menu open or close collapses all player icons before the state is forwarded.
        /// </summary>
        private void MenuHandlerOnStateChanged(bool isOpen)
        {
            foreach(var ic in _icons)
            {
                ic.Close();
            }
            MenuChanged(isOpen);
        }

        /// <summary>
        /// Keeps at most one player icon open: opening one closes the others.
        /// </summary>
        private void PlayerIconOnOpened(TournamaniaPlayerIcon playerIcon)
        {
            foreach(var ic in _icons)
            {
                if(ic != playerIcon)
                {
                    ic.Close();
                }
            }
        }

        /// <summary>
        /// Hidden follows _isPanelOpen, so the own-rank icon shows while the panel is minimized and
        /// hides while it is open.
        /// </summary>
        private void MinimizePanel()
        {
            _isPanelOpen = false;
            _myIconHandler.Hidden = _isPanelOpen;
            CoveredWidth = 0;
            this.PanelRoot_HideElement();
            StateChanged();
        }

        private void MaximizePanel()
        {
            _isPanelOpen = true;
            _myIconHandler.Hidden = _isPanelOpen;
            // Example: a container 200 wide gives a covered width of about 185.9.
            CoveredWidth = _panelsContainer.Size.Width * 0.92941176470588238f;
            this.PanelRoot_ShowElement();
            StateChanged();
        }

        /// <summary>
        /// Needs SetTopMostView first, because _userIconHolder is read at once. Only Normal shows
        /// the own-rank icon, the player panel and a maximized tube; every other mode hides that
        /// icon, cancels the menu and minimizes the tube.
        /// </summary>
        public void ShowState(ContestPanelMode mode, bool isContestRunning)
        {
            _userIconHolder.Hidden = mode != ContestPanelMode.Normal;
            if (mode != ContestPanelMode.Normal)
            {
                // One Cancel call: with a menu page open it returns to the plain menu rather than
                // closing it.
                _menuHandler.Cancel();
            }
            switch (mode)
            {
                case ContestPanelMode.Normal:
                    PanelsContainer_ShowPanelWithPlayers();
                    Tube_ShowMaximized();
                    break;
                case ContestPanelMode.NoContest:
                    PanelsContainer_ShowComingSoon();
                    Tube_ShowMinimized();
                    break;
                case ContestPanelMode.ContestIsFull:
                    PanelsContainer_ShowTooPopular();
                    Tube_ShowMinimized();
                    break;
                case ContestPanelMode.LevelIsNotEnough:
                    // For LevelIsNotEnough and SaIsForbidden, the running flag picks the variant
                    // that shows the timer.
                    if (isContestRunning)
                    {
                        PanelsContainer_ShowKeepPlayingWithTimer();
                    }
                    else
                    {
                        PanelsContainer_ShowKeepPlaying();
                    }
                    Tube_ShowMinimized();
                    break;
                case ContestPanelMode.Maintenance:
                    PanelsContainer_ShowUnderMaintenance();
                    Tube_ShowMinimized();
                    break;
                case ContestPanelMode.SaIsForbidden:
                    if (isContestRunning)
                    {
                        PanelsContainer_ShowFbConnectWithTimer();
                    }
                    else
                    {
                        PanelsContainer_ShowFbConnect();
                    }
                    Tube_ShowMinimized();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Rejects null before storing it; _ci must be set before ShowPlayers and UpdateTimer,
        /// which read it.
        /// </summary>
        public void ShowRunningContest(ContestInfoModel ci)
        {
            if(ci == null)
            {
                throw new ArgumentNullException("ci");
            }
            _ci = ci;

            ShowPlayers();
            _playersValueTxt.Text = ci.TotalPlayers.ToCommaSeparatedString();
            _prizeTxt.Text = ci.Prize.ToShortenedString(4, "#,0", true);
            _myIconHandler.Update(ci.Me);
            _menuHandler.Update(ci);
            // Without a rank, the own icon sits at the full container height. With a rank, it sits
            // at height times rank over total: height 400 and rank 25 of 100 give 100. The float
            // cast prevents integer division, which would give 0 for any rank below the total.
            if (!ci.Me.HasRank)
            {
                _myIconHandler.TransformModel.Position = new Vector2D(_myIconHandler.TransformModel.Position.X,
                    _userIconContainer.Size.Height);
            }
            else
            {
                _myIconHandler.TransformModel.Position = new Vector2D(_myIconHandler.TransformModel.Position.X,
                    _userIconContainer.Size.Height * ((float)ci.Me.Rank / ci.TotalPlayers));
            }

            // The brown line's vertical scale is one minus the share of players who win prizes,
            // clamped to 0..1. For example, 20 prizes among 100 players give 0.8, and more prizes
            // than players give 0.
            _brownLine.TransformModel.Scale = new Vector2D(_brownLine.TransformModel.Scale.X,
                MathHelper.Clamp(1 - 1f * ci.PrizesCount / ci.TotalPlayers, 0, 1));
            UpdateTimer();
        }

        /// <summary>
        /// Players[i] goes to icon i and the remaining icons get null; at most PlayersCount players
        /// are expected.
        /// </summary>
        private void ShowPlayers()
        {
            for(var i = 0; i < _ci.Players.Length; i++)
            {
                _icons[i].SetData(_ci.Players[i]);
            }
            for(var i = _ci.Players.Length; i < PlayersCount; i++)
            {
                _icons[i].SetData(null);
            }
        }

        /// <summary>
        /// Sets IsTouchable to the argument. True makes the icons, prize pool and close button
        /// touchable, and false makes them ignore touches; MenuHandler passes false on open and
        /// true on close.
        /// </summary>
        public void BlockPanelTouchEvents(bool isBlock)
        {
            foreach(var icon in _icons)
            {
                icon.IsTouchable = isBlock;
            }
            _touchObjectPrizePool.IsTouchable = isBlock;
            _closeBtn.IsTouchable = isBlock;
        }

        /// <summary>
        /// Passes the time left and the duration to the progress view; the callback plays the tick
        /// each time it reports a value below 6.
        /// </summary>
        public void UpdateTimer()
        {
            _progress.Update(_ci.LeftToEnd, _ci.Duration, s =>
                {
                    if (s < 6)
                    {
                        _tick.Play();
                    }
                });
        }

        /// <summary>
        /// The text is hidden when the level is enough. Example: minLevel 12 in the short form
        /// gives "Open from" and "level 12" on two lines.
        /// </summary>
        public void SetMinLevel(int minLevel, bool isEnough, bool useShortTextForm)
        {
            _multilineTxt.Visible = !isEnough;

            //This is bad practice but this way we are not creating to many sceneobjects
            if (useShortTextForm)
            {
                _multilineTxt.Text = "Open from\nlevel " + minLevel;
            }
            else
            {
                _multilineTxt.Text = "Live\nTournamania\nis open from\nlevel " + minLevel;
            }
        }

        public void SetMaintenanceMode()
        {
            // The running flag has no effect on the Maintenance case.
            ShowState(ContestPanelMode.Maintenance, false);
        }

        /// <summary>
        /// Runs only once; later calls keep the first holder. It builds a holder under topMostView
        /// with the user icon container's size, and the container's world position converted to the
        /// view's local space. It then reparents the own-rank icon into that holder, so the Y
        /// positions set by ShowRunningContest apply inside a box that matches the container.
        /// </summary>
        public void SetTopMostView(SceneObject topMostView)
        {
            if (_userIconHolder == null)
            {
                _userIconContainer.UpdateModelsForAllParents();

                _userIconHolder = new SceneObject(topMostView.Game);
                topMostView.AddChild(_userIconHolder);
                _userIconHolder.UpdateModelsForAllParents();
                _userIconHolder.Size = _userIconContainer.Size;
                _userIconHolder.TransformModel.Position = topMostView.TransformWorldToLocal(_userIconContainer.TransformModel.WorldPosition);
                _userIconHolder.AddChild(_myIconHandler);
            }
        }

        /// <summary>
        /// The menu handler is disposed after the base, which closes the menu and removes it from
        /// the navigation stack.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _menuHandler.Dispose();
            }
        }
        #region state_comands
        //PanelState
        public void PanelRoot_ShowElement()
        {
            // Each state command sends one named string event to a scene object's state machine;
            // the name must match an event that object's states react to in the scene resource.
            _panelRoot.StateMachine.SendEvent(new ParamEvent<string>("ShowElement"));
        }
        
        public void PanelRoot_HideElement()
        {
            _panelRoot.StateMachine.SendEvent(new ParamEvent<string>("HideElement"));
        }
        
        public void PanelsContainer_ShowTooPopular()
        {
            _panelsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowTooPopular"));
        }
        
        public void PanelsContainer_ShowKeepPlayingWithTimer()
        {
            _panelsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowKeepPlayingWithTimer"));
        }
        
        public void PanelsContainer_ShowPanelWithPlayers()
        {
            _panelsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowPanelWithPlayers"));
        }
        
        public void PanelsContainer_ShowFbConnectWithTimer()
        {
            _panelsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowFbConnectWithTimer"));
        }
        
        public void PanelsContainer_ShowKeepPlaying()
        {
            _panelsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowKeepPlaying"));
        }
        
        public void PanelsContainer_ShowFbConnect()
        {
            _panelsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowFbConnect"));
        }
        
        public void PanelsContainer_ShowUnderMaintenance()
        {
            _panelsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowUnderMaintenance"));
        }
        
        public void PanelsContainer_ShowComingSoon()
        {
            _panelsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowComingSoon"));
        }
        
        public void BlackShadow_ShowShadow()
        {
            _blackShadow.StateMachine.SendEvent(new ParamEvent<string>("ShowShadow"));
        }
        
        public void BlackShadow_HideShadow()
        {
            _blackShadow.StateMachine.SendEvent(new ParamEvent<string>("HideShadow"));
        }
        
        public void Menu_ShowMenu()
        {
            _menu.StateMachine.SendEvent(new ParamEvent<string>("ShowMenu"));
        }
        
        public void Menu_HideMenu()
        {
            _menu.StateMachine.SendEvent(new ParamEvent<string>("HideMenu"));
        }
        
        public void MenuAllPrizesBtn_Selected()
        {
            // The three menu buttons share the events selected and up; only the switch button is
            // also sent dis.
            _menuAllPrizesBtn.StateMachine.SendEvent(new ParamEvent<string>("selected"));
        }
        
        public void MenuAllPrizesBtn_Up()
        {
            _menuAllPrizesBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public void MenuTop3Btn_Selected()
        {
            _menuTop3Btn.StateMachine.SendEvent(new ParamEvent<string>("selected"));
        }
        
        public void MenuTop3Btn_Up()
        {
            _menuTop3Btn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public void MenuSwitchGameBtn_Selected()
        {
            _menuSwitchGameBtn.StateMachine.SendEvent(new ParamEvent<string>("selected"));
        }
        
        public void MenuSwitchGameBtn_Up()
        {
            _menuSwitchGameBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public void MenuSwitchGameBtn_Dis()
        {
            _menuSwitchGameBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        
        public void RedPanel_ShowTop3()
        {
            _redPanel.StateMachine.SendEvent(new ParamEvent<string>("ShowTop3"));
        }
        
        public void RedPanel_ShowChooseGame()
        {
            _redPanel.StateMachine.SendEvent(new ParamEvent<string>("ShowChooseGame"));
        }
        
        public void RedPanel_ShowAllPrizes()
        {
        
            _redPanel.StateMachine.SendEvent(new ParamEvent<string>("ShowAllPrizes"));
        }
        
        public void RedPanel_ShowEmpty()
        {
        
            _redPanel.StateMachine.SendEvent(new ParamEvent<string>("ShowEmpty"));
        }
        
        public void Tube_ShowMinimized()
        {
            _tube.StateMachine.SendEvent(new ParamEvent<string>("ShowMinimized"));
        }
        
        public void Tube_ShowMaximized()
        {
            _tube.StateMachine.SendEvent(new ParamEvent<string>("ShowMaximized"));
        }
        #endregion state_comands
        
        #region Initialization
        /// <summary>
        /// Each object is found by id under a parent found earlier, so the order matters: PanelRoot
        /// before its children, PanelsContainer before the shadow and menu, Menu before RedPanel
        /// and its contents. PrizeTxt is looked up under two parents and fills two fields. The base
        /// call runs last.
        /// </summary>
        protected override void InitializeComponents()
        {
            _tickSound = _sceneObject.FindById<SceneObject>("TickSound");
            _panelRoot = _sceneObject.FindById<SceneObject>("PanelRoot");
            _openBtn = _panelRoot.FindById<Button>("OpenBtn");
            _panelsContainer = _panelRoot.FindById<SceneObject>("PanelsContainer");
            _tube = _panelRoot.FindById<SceneObject>("Tube");
            _closeBtn = _panelRoot.FindById<Button>("CloseBtn");
            _blackShadow = _panelsContainer.FindById<SceneObject>("BlackShadow");
            _touchObjectPrizePool = _panelsContainer.FindById<SceneObject>("TouchObjectPrizePool");
            _timerTxt = _panelsContainer.FindById<TextRendererSceneObject>("TimerTxt");
            _line3Txt = _panelsContainer.FindById<TextRendererSceneObject>("Line3Txt");
            _prizeTxt = _panelsContainer.FindById<TextRendererSceneObject>("PrizeTxt");
            _greenLine = _panelsContainer.FindById<ProgressBar>("GreenLine");
            _placeItem = _panelsContainer.FindById<SceneObject>("PlaceItem");
            _playersValueTxt = _panelsContainer.FindById<TextRendererSceneObject>("PlayersValueTxt");
            _lTButton = _panelsContainer.FindById<Button>("LTButton");
            _playersTxt = _panelsContainer.FindById<TextRendererSceneObject>("PlayersTxt");
            _connectBtn = _panelsContainer.FindById<Button>("ConnectBtn");
            _okBtn = _panelsContainer.FindById<Button>("OkBtn");
            _moreBtn = _panelsContainer.FindById<Button>("MoreBtn");
            _line1Txt = _panelsContainer.FindById<MultilineTextRendererSceneObject>("Line1Txt");
            _menu = _panelsContainer.FindById<SceneObject>("Menu");
            _multilineTxt = _panelsContainer.FindById<MultilineTextRendererSceneObject>("MultilineTxt");
            _userIconContainer = _tube.FindById<SceneObject>("UserIconContainer");
            _brownLine = _tube.FindById<SceneObject>("BrownLine");
            _backBtn = _blackShadow.FindById<Button>("BackBtn");
            _menuAllPrizesBtn = _menu.FindById<Button>("MenuAllPrizesBtn");
            _menuTop3Btn = _menu.FindById<Button>("MenuTop3Btn");
            _menuSwitchGameBtn = _menu.FindById<Button>("MenuSwitchGameBtn");
            _menuTournamania = _menu.FindById<Button>("MenuTournamania");
            _redPanel = _menu.FindById<SceneObject>("RedPanel");
            _scrollBarContainer = _redPanel.FindById<SceneObject>("ScrollBarContainer");
            _placeItemTop3 = _redPanel.FindById<SceneObject>("PlaceItemTop3");
            _levelRange = _redPanel.FindById<TextRendererSceneObject>("LevelRange");
            _placeTxt = _redPanel.FindById<TextRendererSceneObject>("PlaceTxt");
            _redPanelPrizeTxt = _redPanel.FindById<TextRendererSceneObject>("PrizeTxt");
            _placeItemChooseGame = _redPanel.FindById<SceneObject>("PlaceItemChooseGame");
            _placeItemAllPrizes = _redPanel.FindById<SceneObject>("PlaceItemAllPrizes");
            
            base.InitializeComponents();
        }
        #endregion Initialization

        #region Properties

        /// <summary>
        /// Scene references set by InitializeComponents; null before it runs.
        /// </summary>
        private SceneObject _panelRoot;
        private Button _openBtn;
        private SceneObject _panelsContainer;
        private SceneObject _tube;
        private Button _closeBtn;
        private SceneObject _blackShadow;
        private SceneObject _touchObjectPrizePool;
        private TextRendererSceneObject _timerTxt;
        private TextRendererSceneObject _line3Txt;
        private TextRendererSceneObject _prizeTxt;
        private ProgressBar _greenLine;
        private SceneObject _placeItem;
        private TextRendererSceneObject _playersValueTxt;
        private Button _lTButton;
        private TextRendererSceneObject _playersTxt;
        private Button _connectBtn;
        private Button _okBtn;
        private Button _moreBtn;
        private MultilineTextRendererSceneObject _line1Txt;
        private SceneObject _menu;
        private MultilineTextRendererSceneObject _multilineTxt;
        private SceneObject _userIconContainer;
        private SceneObject _brownLine;
        private Button _backBtn;
        private Button _menuAllPrizesBtn;
        private Button _menuTop3Btn;
        private Button _menuSwitchGameBtn;
        private Button _menuTournamania;
        private SceneObject _redPanel;
        private SceneObject _scrollBarContainer;
        private SceneObject _placeItemTop3;
        private TextRendererSceneObject _levelRange;
        private TextRendererSceneObject _placeTxt;
        private TextRendererSceneObject _redPanelPrizeTxt;
        private SceneObject _placeItemChooseGame;
        private SceneObject _placeItemAllPrizes;
        private SceneObject _tickSound;
        #endregion Properties

    }
}
