/*
 * Shows lobby banners as a carousel that rotates on a timer and on swipes, mouse-wheel turns and
 * indicator taps. UpdateBannersView clears any earlier content, builds one scene object per
 * repository banner and loads its web image. It then puts the first poster in the centre slot p2
 * and, when there are two or more, adds indicators and a one-second timer. ShowNext and ShowPrev
 * stage the incoming poster in side slot p3 or p1, wait for PlaceItem's "right" or "left"
 * animation, then move it into p2 and recentre. Rebuilds, transitions and Dispose are serialized
 * by one single-slot async semaphore.
 */
using BRITEVEX.Shared.Machines.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evtero;
using Evtero.Components;
using Evtero.Content;
using Evtero.Events;
using Evtero.Graphics;
using Evtero.Input;
using Evtero.Scene.V2;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using SF.Common.UI;
using SF.Common.Utils;
using SF.Common.Network;
using SF.Common.UI.Controls;
using BRITEVEX.Shared.API;
using SF.Common;
using SOLMETOR.Areas.LobbyScreen.GameIcon;
using UI.Common;
using Color = Evtero.Color;
using RemoteResources;
using Nito.AsyncEx;

namespace UI.Lobby
{
    [SceneResource("UI/Lobby/sceneBanner.object", ScreenConstructor.Variant2)]
    public class Banner : UIControl
    {
        /// <summary>
        /// Starts as an empty lambda, so raising it needs no null check.
        /// </summary>
        public event Action<GameModel> GameLongTap = m => { };

        /// <summary>
        /// Used as milliseconds by Task.Delay: after a rebuild the semaphore is held 200 ms longer,
        /// so a rotation requested at once waits behind it.
        /// </summary>
        private const int RotationTicksDuration = 200;
        
        private readonly WebImageLoader _webImageLoader;
        private readonly UIFactory _uiFactory;
        private readonly GameSession _gameSession;
        private readonly Evtero.Game _game;
        private readonly IRemoteResourceManager<int, RemoteResource> _remoteResourceManager;
        /// <summary>
        /// One slot serializes rebuild, dispose and transitions; DispatchEvent reads CurrentCount
        /// to drop wheel input while one of them runs.
        /// </summary>
        private readonly AsyncSemaphore _semaphore = new AsyncSemaphore(1);

        /// <summary>
        /// These public fields start as no-op delegates so they can be invoked unconditionally;
        /// assigning one replaces the previous handler.
        /// </summary>
        public Action<int, BannerElements> CancelAction = delegate { };
        public Action<int> GameClicked = delegate { };
        public Action<UserMessage> BannerClicked = delegate { };
        
        /// <summary>
        /// Created only by a rebuild that yields two or more posters, so it can be null and
        /// ClearBannerContainer checks for that.
        /// </summary>
        private GameTimer _posterRotateTimer;

        /// <summary>
        /// Order of display; _current walks it with NextOrFirst and PreviousOrLast, and each
        /// PosterModel.Index equals its position in _indicators.
        /// </summary>
        private readonly LinkedList<PosterModel> _posters;
        private readonly List<BannerIndicator> _indicators;

        /// <summary>
        /// The node whose scene object sits in the centre slot p2.
        /// </summary>
        private LinkedListNode<PosterModel> _current;
        private readonly List<GameBannerElementsView> _bannerViews;

        private Preloader _preloader;

        /// <summary>
        /// Counts one-second timer ticks since the last change of poster; ShowNext compares
        /// ticks*1000 with the poster's RotationTime in milliseconds.
        /// </summary>
        private int _rotationTicks;
        /// <summary>
        /// Cancelled in Dispose to end the pending 500 ms waits started by cancel taps.
        /// </summary>
        private CancellationTokenSource _stopToken;

        public Banner(
            SceneObject sceneObject,
            WebImageLoader webImageLoader,
            UIFactory uiFactory,
            GameSession gameSession,
            Evtero.Game game,
            IRemoteResourceManager<int, RemoteResource> remoteResourceManager,
            IHierarchicContentManager contentManager
        ) : base(sceneObject, contentManager)
        {
            _webImageLoader = webImageLoader;
            _uiFactory = uiFactory;
            _gameSession = gameSession;
            _game = game;
            _remoteResourceManager = remoteResourceManager;

            _posters = new LinkedList<PosterModel>();
            _indicators = new List<BannerIndicator>();
            _bannerViews = new List<GameBannerElementsView>();
            // Made once and reused across rebuilds: UpdateBannersView only hides it afterwards and
            // never disposes it.
            _preloader = uiFactory.CreateAndInitialize<Preloader>();
            _stopToken = new CancellationTokenSource();
        }
        /// <summary>
        /// Being async void, the caller returns at the first await if the semaphore is busy, and
        /// base.Dispose runs only after the clear has finished.
        /// </summary>
        protected override async void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Waits for a running rebuild or transition, so the clear cannot remove scene
                // objects in the middle of an animation.
                await _semaphore.WaitAsync();

                ClearBannerContainer();

                _semaphore.Release();

                // Cancelled after the clear, so cancel-tap handlers still waiting end at once and
                // swallow the cancellation.
                _stopToken.Cancel();
                _stopToken.Dispose();
                
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Удаление баннеров с объекта
        /// </summary>
        private void ClearBannerContainer()
        {
            // Unhooks ShowNext before stopping, so no tick reaches a poster list that is being
            // emptied.
            if (_posterRotateTimer != null)
            {
                _posterRotateTimer.Elapsed -= ShowNext;
                _posterRotateTimer.Stop();
            }  

            // Only the current poster is attached to p2; it is detached here before every poster's
            // scene object is disposed below.
            if (_current != null)
                _p2.RemoveChild(_current.Value.SceneObject);

            foreach (var gameBannerElementsView in _bannerViews)
            {
                gameBannerElementsView.Dispose();
            }

            // Iterates over a snapshot array; the default placeholder poster, when present, is
            // disposed as well.
            foreach (var poster in _posters.ToArray())
            {
                poster.SceneObject.Dispose();
            }


            _indicatorContainer.RemoveAllChildren();
            _placeItem.IsTouchable = false;

            // Rebuilds add OnTouchEvent again, so removing it here keeps a single subscription per
            // rebuild.
            _placeItem.TouchEvent -= OnTouchEvent;
            _posters.Clear();
            foreach (var bannerIndicator in _indicators)
            {
                bannerIndicator.TouchEvent -= OnIndicatorTouchEvent;
            }
            _indicators.Clear();

            _bannerViews.Clear();
        }

        /// <summary>
        /// Places count indicators in a centred row. Example: container width 200, indicator width
        /// 20, count 4 gives startPos (200-80)/2 = 60 and x positions 60, 80, 100, 120.
        /// </summary>
        private void InitIndicators(int count)
        {
            for (var i = 0; i < count; i++)
            {
                var indicator = _uiFactory.CreateAndInitialize<BannerIndicator>();

                var width = indicator.Size.Width;
                var containerW = _indicatorContainer.Size.Width;
                var startPos = (containerW - width * count) / 2;
                indicator.TransformModel.Position = new Vector2D(startPos + i * width, 0);

                _indicatorContainer.AddChild(indicator);
                _indicators.Add(indicator);

                indicator.Index = i;
                // The tap area is taken from the inner Indicator child.
                indicator.TouchableArea = indicator.Indicator.TouchableArea;
                indicator.IsTouchable = true;
                indicator.TouchEvent += OnIndicatorTouchEvent;
            }
        }

        /// <summary>
        /// Async void, so callers do not wait; overlapping calls run one after another through the
        /// semaphore. The three slot backgrounds stay visible while images load.
        /// </summary>
        public async void UpdateBannersView(BannersRepository<LobbyBanner> bannersRepository)
        {
            await _semaphore.WaitAsync();

            ClearBannerContainer();

            _p1Bg.Visible = true;
            _p2Bg.Visible = true;
            _p3Bg.Visible = true;

            _rotationTicks = 0;

            var index = 0;


            _shadowIndicator.Visible = false;

            // With no banners this block is skipped and the single default poster added further
            // down is shown.
            if (bannersRepository.Banners.Count > 0)
            {
                await SwitchContext.To(_sceneObject.Game);

                // A default banner (draw order 9) with the preloader above it (order 10) fills p2
                // while the images load.
                var bannerDefault = _uiFactory.CreateAndInitialize<BannerDefault>();
                bannerDefault.DrawOrder = 9;
                _p2.AddChild(bannerDefault);

                _preloader.TransformModel.Scale = Vector2D.One * 0.5f;
                _preloader.TransformModel.Origin = Evtero.Vector2D.Zero;
                // With origin zero the preloader's top-left corner sits at p2's centre, e.g. (200,
                // 100) for a 400x200 slot.
                _preloader.TransformModel.Position = new Vector2D(_p2.Size.Width / 2f, _p2.Size.Height / 2f);
                _preloader.DrawOrder = 10;
                _p2.AddChild(_preloader);

                foreach (var poster in bannersRepository.Banners)
                {
                    // Each banner gets its own scene object holding BannerElements; it stays
                    // detached until it becomes current or is staged in a side slot.
                    var sceneObject = new SceneObject(_game);

                    var iconElements = _uiFactory.CreateAndInitialize<BannerElements>();
                    sceneObject.AddChild(iconElements);

                    var bannerContainer = iconElements.FindById<SceneObject>("BannerContainer");
                    var webUrl = new WebImageSceneObject(_sceneObject.Game, _webImageLoader, true);

                    bannerContainer.AddChild(webUrl);

                    // ENTER_GAME banners become FeaturedGame posters, so a tap raises GameClicked.
                    // An id unknown to the session hits continue and skips the banner completely,
                    // image load included. index++ runs only when a poster is added, so indices
                    // stay contiguous from 0 and match the indicators.
                    if (poster.message_act_id == UserMessage.MessageAction.ENTER_GAME)
                    {
                        int gameId;
                        if (int.TryParse(poster.act_data, out gameId))
                        {
                            var game = _gameSession.Games.GetById(gameId);

                            if (game == null) continue;

                            iconElements.CancelTap.IsTouchable = true;
                            
                            // Disables banner touch for a 500 ms wait on the frame pulse and
                            // re-enables it afterwards. If Dispose cancels _stopToken, the
                            // exception is swallowed and touch is still re-enabled.
                            iconElements.CancelTap.TouchEvent += async (o, e) =>
                            {
                                e.Accept();
                                _placeItem.IsTouchable = false;
                                CancelAction(gameId, iconElements);
                                try
                                {
                                    await GameTimer.Wait(500, _placeItem.FramePulse, _stopToken.Token);
                                }
                                catch
                                {
                                }
                                _placeItem.IsTouchable = true;
                            };
 
                            _bannerViews.Add(new GameBannerElementsView(iconElements, game, _remoteResourceManager));

                            _posters.AddLast(new PosterModel(sceneObject, poster, PosterType.FeaturedGame, index++));
                        }
                    }
                    else if (poster.message_act_id == UserMessage.MessageAction.FEATURED_GAME)
                    {
                        GameModel game = null;

                        int gameId;
                        if (int.TryParse(poster.act_data, out gameId))
                        {
                            game = _gameSession.Games.GetById(gameId);
                        }

                        _bannerViews.Add(new BannerElementsView(iconElements, game, _remoteResourceManager));
                        _posters.AddLast(new PosterModel(sceneObject, poster, PosterType.Poster, index++));
                    }
                    else
                    {
                        _bannerViews.Add(new BannerElementsView(iconElements, null, _remoteResourceManager));
                        _posters.AddLast(new PosterModel(sceneObject, poster, PosterType.Poster, index++));
                    }

                    // Images load one banner at a time because each load is awaited inside the
                    // loop; on failure a default banner is placed inside that banner's container.
                    var b = await webUrl.LoadImageAsync(poster.message_url);
                    if (!b)
                    {
                        var defaultPoster = _uiFactory.CreateAndInitialize<BannerDefault>();
                        bannerContainer.AddChild(defaultPoster);
                    }
                }
                // The temporary default banner is disposed, but the preloader is only hidden so
                // later rebuilds can reuse it.
                _p2.RemoveChild(bannerDefault, ComponentRemoveMode.MakeDisposed);
                _p2.RemoveChild(_preloader, ComponentRemoveMode.MakeInvisible);
                bannerDefault = null; 
            }

            _p1Bg.Visible = false;
            _p2Bg.Visible = false;
            _p3Bg.Visible = false;

            // Ensures at least one poster, so _current is non-null from here on.
            if (_posters.Count == 0)
            {
                _posters.AddLast(new PosterModel(_uiFactory.CreateAndInitialize<BannerDefault>()));
            }

            _placeItem.IsTouchable = true;
            _placeItem.TouchEvent += OnTouchEvent;
            _current = _posters.First;
            // Detached from any former parent before it is added to the centre slot.
            _p2.AddChild(_current.Value.SceneObject.ExtractedFromParent());
            if (_posters.Count > 1)
            {
                InitIndicators(_posters.Count);
                _shadowIndicator.Visible = true;
                _indicators[_current.Value.Index].Indicator_ShowOn();

                // Ticks every 1000 ms. Example: rotation_time 5 gives RotationTime 5000; ticks 1
                // to 4 return early, and on tick 5 the check 5000 > 5000 fails, so the poster
                // changes.
                _posterRotateTimer = new GameTimer(1000, _sceneObject.FramePulse);
                _posterRotateTimer.Elapsed += ShowNext;
                _posterRotateTimer.Start();
            }

            Banner_PlaceItem_Center();

            // The semaphore is held for this delay too, see RotationTicksDuration.
            await Task.Delay(RotationTicksDuration);

            _semaphore.Release();
        }

        /// <summary>
        /// Shows one default poster in p2 with no indicators or timer, for the state before any
        /// rebuild; the next UpdateBannersView clears it.
        /// </summary>
        public void Init()
        {
            _shadowIndicator.Visible = false;
            _p1Bg.Visible = false;
            _p2Bg.Visible = false;
            _p3Bg.Visible = false;

           _posters.AddLast(new PosterModel(_uiFactory.CreateAndInitialize<BannerDefault>()));
            _current = _posters.First;
            _p2.AddChild(_current.Value.SceneObject);

            Banner_PlaceItem_Center();
        }

        private void ShowNext()
        {
            ShowNext(false, -1);
        }

        private void ShowNext(int forceIndex)
        {
            ShowNext(true, forceIndex);
        }

        /// <summary>
        /// Timer ticks arrive with mannualy false and rotate only once the current poster's time
        /// has elapsed. Manual calls skip that check. The poster count is checked again after the
        /// semaphore wait because a rebuild may have replaced the list meanwhile.
        /// </summary>
        private async void ShowNext(bool mannualy, int forceIndex)
        {
            _rotationTicks++;
            if (!mannualy)
            {
                if (_current.Value.RotationTime > _rotationTicks*1000)
                {
                   return;
                }
            }
            _rotationTicks = 0;

            if (_posters.Count < 2)
            {
                return;
            }

            await _semaphore.WaitAsync();

            if (_posters.Count < 2)
            {
                _semaphore.Release();
                return;
            }

            // Stopped during the animation so no tick queues another transition, and restarted at
            // the end.
            _posterRotateTimer.Stop();
            
            _indicators[_current.Value.Index].Indicator_ShowOff();
            // Each NextOrFirst call before the reassignment of _current uses the same node and the
            // same forceIndex.
            _indicators[_current.NextOrFirst(forceIndex).Value.Index].Indicator_ShowOn();
            _p3.AddChild(_current.NextOrFirst(forceIndex).Value.SceneObject.ExtractedFromParent());
            // The incoming poster slides in from p3; after the "right" animation it is moved into
            // p2 and PlaceItem is sent back to "center".
            await _placeItem.WaitForAnimationComplete("right");
            _p2.RemoveChild(_current.Value.SceneObject);
            _p3.RemoveChild(_current.NextOrFirst(forceIndex).Value.SceneObject);
            _current = _current.NextOrFirst(forceIndex);
            _p2.AddChild(_current.Value.SceneObject);

            Banner_PlaceItem_Center();
            _posterRotateTimer.Start();

            _semaphore.Release();
        }

        /// <summary>
        /// Mirrors ShowNext using slot p1 and the "left" animation; it has no tick check, since
        /// only timer ticks rotate forward.
        /// </summary>
        private async void ShowPrev(int forceIndex)
        {
            _rotationTicks = 0;

            if (_posters.Count < 2)
            {
                return;
            }

            await _semaphore.WaitAsync();

            if (_posters.Count < 2)
            {
                _semaphore.Release();
                return;
            }

            _posterRotateTimer.Stop();
            _indicators[_current.Value.Index].Indicator_ShowOff();
            _indicators[_current.PreviousOrLast(forceIndex).Value.Index].Indicator_ShowOn();
            _p1.AddChild(_current.PreviousOrLast(forceIndex).Value.SceneObject.ExtractedFromParent());
            await _placeItem.WaitForAnimationComplete("left");
            _p1.RemoveChild(_current.PreviousOrLast(forceIndex).Value.SceneObject);
            _p2.RemoveChild(_current.Value.SceneObject);
            _current = _current.PreviousOrLast(forceIndex);
            _p2.AddChild(_current.Value.SceneObject);

            Banner_PlaceItem_Center();
            _posterRotateTimer.Start();

            _semaphore.Release();
        }

        public override void DispatchEvent(Event e)
        {
            var wheel = e as WheelEvent;

            if (wheel != null && _placeItem.IsInPoint(wheel.Touch.Location))
            {
                // While the semaphore is taken, wheel turns are still accepted but do not move the
                // carousel; a positive delta goes to the previous poster.
                if (_semaphore.CurrentCount > 0)
                {
                    _rotationTicks = 0;
                    if (wheel.WheelDelta > 0)
                    {
                        ShowPrev(-1);
                    }
                    else
                    {
                        ShowNext(true, -1);
                    }
                }
                wheel.Accept();
            }

            base.DispatchEvent(e);
        }

        /// <summary>
        /// Chooses the direction by comparing indices, e.g. current 1 and tapped 3 calls
        /// ShowNext(3); tapping the current indicator does nothing.
        /// </summary>
        private void OnIndicatorTouchEvent(SceneObject so, AbstractTouchEvent e)
        {
            var indicator = so as BannerIndicator;

            if (indicator != null)
            {
                e.Accept();
                if (e is TapEvent)
                {
                    if (_current.Value.Index < indicator.Index)
                        ShowNext(indicator.Index);
                    else if (_current.Value.Index > indicator.Index)
                        ShowPrev(indicator.Index);
                }
            }
        }

        /// <summary>
        /// A left swipe shows the next poster and a right swipe the previous one. Taps are routed
        /// by poster mode, and long touches are only accepted.
        /// </summary>
        private void OnTouchEvent(SceneObject so, AbstractTouchEvent e)
        {
            var swipe = e as SwipeEvent;

            if (swipe != null)
            {
                _rotationTicks = 0;
                switch (swipe.Direction)
                {
                    case SwipeDirection.Left:
                        ShowNext(true, -1);
                        break;
                    case SwipeDirection.Right:
                        ShowPrev(-1);
                        break;
                }
            }
            else if (e is TapEvent)
            {
                if (_current?.Value.Poster != null && _current.Value.Mode == PosterType.Poster)
                {
                    BannerClicked(_current.Value.Poster);
                }

                else if (_current?.Value.Poster != null && _current.Value.Mode == PosterType.FeaturedGame)
                {
                    // FeaturedGame posters are created only after act_data parsed with TryParse,
                    // so this parse repeats an id already accepted there.
                    GameClicked(int.Parse(_current.Value.Poster.act_data));
                }
            }
            else if (e is LongTouchEvent)
            {
                e.Accept();
            }
        }

        /// <summary>
        /// Holds a poster's scene object, its source message and its display time. Index is its
        /// position in the carousel and picks its indicator.
        /// </summary>
        public class PosterModel
        {
            public readonly SceneObject SceneObject;
            public readonly UserMessage Poster;
            internal const int DefaultRotationTime = 5000;

            public readonly int RotationTime;
            public readonly PosterType Mode;
            public int Index;


            /// <summary>
            /// Used for default placeholder posters: no message, Poster mode, index 0.
            /// </summary>
            public PosterModel(SceneObject sceneObject) : this(sceneObject, null, PosterType.Poster, 0) { }

            public PosterModel(SceneObject sceneObject, UserMessage poster, PosterType posterType, int index )
            {
                SceneObject = sceneObject;
                Poster = poster;
                // Without a message the time is 5000 ms; otherwise rotation_time is multiplied by
                // 1000, e.g. 8 gives 8000 ms.
                RotationTime = poster == null ? DefaultRotationTime : 1000 * poster.rotation_time;
                Mode = posterType;
                Index = index;
            }

        }

        #region Scene
        /// <summary>
        /// Does only what the base constructor does; none of the fields set by the other
        /// constructor are assigned.
        /// </summary>
        public Banner(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) { }

        /// <summary>
        /// p2 is the centre slot that shows _current; p3 and p1 hold the incoming poster for the
        /// "right" and "left" transitions.
        /// </summary>
        protected override void InitializeComponents()
        {
            _banner = _sceneObject.FindById<SceneObject>(@"Banner");
            _placeItem = _banner.FindById<SceneObject>(@"PlaceItem");
            _shadowIndicator = _banner.FindById<NinePatchSceneObject>(@"ShadowIndicator");
            _indicatorContainer = _banner.FindById<SceneObject>(@"IndicatorContainer");
            _border = _banner.FindById<SceneObject>(@"Border");
            _p3 = _placeItem.FindById<SceneObject>(@"p3");
            _p2 = _placeItem.FindById<SceneObject>(@"p2");
            _p1 = _placeItem.FindById<SceneObject>(@"p1");
            _p3Bg = _p3.FindById<NinePatchSceneObject>(@"Bg");
            _p2Bg = _p2.FindById<NinePatchSceneObject>(@"Bg");
            _p1Bg = _p1.FindById<NinePatchSceneObject>(@"Bg");

            base.InitializeComponents();
        }
        public void Banner_PlaceItem_Center()
        {
            // Returns PlaceItem to its centred state after a transition, and once at the end of
            // every rebuild and of Init.
            _placeItem.StateMachine.SendEvent(new ParamEvent<string>("center"));
        }
        public void Banner_PlaceItem_Left()
        {
            _placeItem.StateMachine.SendEvent(new ParamEvent<string>("left"));
        }
        public void Banner_PlaceItem_Right()
        {
            _placeItem.StateMachine.SendEvent(new ParamEvent<string>("right"));
        }
        public void Banner_Border_Default()
        {
            _border.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }
        public void Banner_Border_Gold()
        {
            _border.StateMachine.SendEvent(new ParamEvent<string>("gold"));
        }
        #endregion
        #region Controls
        SceneObject _banner;
        SceneObject _placeItem;
        NinePatchSceneObject _shadowIndicator;
        SceneObject _indicatorContainer;
        SceneObject _border;
        SceneObject _p3;
        SceneObject _p2;
        SceneObject _p1;
        NinePatchSceneObject _p3Bg;
        NinePatchSceneObject _p2Bg;
        NinePatchSceneObject _p1Bg;
        #endregion
    }
}
