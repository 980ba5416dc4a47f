/*
 * Presents one game icon in a scrolling list and switches it between coming-soon, loading and
 * loaded states. The constructor takes the children of a template scene object, indexes them by
 * Id, and wires up the game button and the icon sprite. Each SetData overload detaches from the
 * previous view model, hides every part, shows the parts for the new state, and subscribes to the
 * new model's progress, refresh and tooltip events. _currentState records the last progress state
 * applied, so the preloader's state machine gets an event only when that state changes. A lazily
 * created LockLevelOverlay shows tooltip text over the lock part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtero;
using Evtero.Components;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Graphics;
using Evtero.MVC;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using RemoteResources;
using SF.Common.UI;
using SF.Common.UI.ModelView;
using BRITEVEX.Shared.Common.Model;

namespace BRITEVEX.Shared.Machines.Views.GameIcon
{
    [SceneResource("MachineIcons/sceneIcon@.object" , ScreenConstructor.UIViewIsGameObject)]
    public class GameIconView :
        IDataView<GameIconDataLoading>,
        IScrollItem,
        IDisposable,
        IDataView<GameIconDataComingSoon>,
        IDataView<GameIconDataLoaded>,
        IDataView<GameIconDataComingSoonWithoutLabel>
    {
        /// <summary>
        /// Ids of the top-level child views. Get, Show and Hide look them up in _components, which
        /// throws KeyNotFoundException if the template has no child with that Id.
        /// </summary>
        public static class Part
        {
            public static string GameButton = "GameButton";
            public static string DownloadIcon = "DownloadIcon";
            public static string New = "New";
            public static string GiftSpins = "GiftSpins";

            public static string ComingSoon = "ComingSoon";
            public static string Lock = "Lock";
            public static string SimpleLock = "SimpleLock";
            public static string Maintenance = "Maintenance";
            public static string FacebookLock = "FacebookLock";
            public static string FeaturedGameSmall = "FeaturedGameSmall";

            public static string Preloader = "Preloader";
            public static string PreloaderProgress = "PreloaderProgress";

            public static string ComingSoonIcon = "ComingSoonIcon";
            public static string ComingSoonWithoutLabelIcon = "ComingSoonIconWithoutLabel";
        }

        /// <summary>
        /// Event names posted to the preloader's state machine.
        /// </summary>
        public static class State
        {
            public static string ShowStartAnimation = "ShowStartAnimation";
            public static string ShowProgress = "ShowProgress";
            public static string ShowFinishAnimation = "ShowFinishAnimation";
            public static string ShowEmpty = "ShowEmpty";
        }

        public bool IsDisposed { get; private set; }
        public IReadOnlyList<SceneObject> Views { get; private set; }
        public Size ItemSize { get; private set; }

        private readonly UIFactory _uiFactory;

        private readonly SpriteReferenceSceneObject _iconSceneObject;
        private readonly IconLoadingView _iconLoadingView;

        /// <summary>
        /// Top-level template children keyed by Id. The dictionary is built with ToDictionary, so
        /// duplicate Ids in the template make the constructor throw.
        /// </summary>
        private readonly Dictionary<string, SceneObject> _components;
        private LockLevelOverlay _lockOverlay;

        private GameIconViewModel _viewModel;

        private readonly SceneObject _preloader;
        private readonly ProgressBar _progressBar;
        private readonly TextRendererSceneObject _progressText;
        private readonly TextRendererSceneObject _progressTextFinish;

        /// <summary>
        /// Compared against the model's progress state so that repeated notifications of the same
        /// state are ignored.
        /// </summary>
        private ProgressState _currentState = ProgressState.None;

        private readonly Game _game;

        public GameIconView(SceneObject sceneObject, UIFactory uiFactory)
        {
            _uiFactory = uiFactory;
            _game = sceneObject.Game;

            ItemSize = sceneObject.Size;

            // The children are extracted first and the emptied template object is disposed
            // afterwards. This view then owns the extracted children and disposes them in Dispose.
            Views = sceneObject.ExtractChildren();

            sceneObject.Dispose();

            _components = Views.ToDictionary(v => v.Id);
            _preloader = Get<SceneObject>(Part.Preloader);
            _progressBar = _preloader.FindById<ProgressBar>(Part.PreloaderProgress);
            _progressText = _preloader.FindById<TextRendererSceneObject>("PreloaderTxt");
            _progressTextFinish = _preloader.FindById<TextRendererSceneObject>("PreloaderTxtFinish");

            var gameButton = Get<Button>(Part.GameButton);
            gameButton.Clicked += () => { _viewModel.Click(); };
            // On a long touch, a CancelTouchEvent is sent for that same touch before the view
            // model's long-tap action runs.
            gameButton.TouchEvent += (o, t) =>
            {
                if (t is LongTouchEvent)
                {
                    o.SendEvent(new CancelTouchEvent(t.Touch));
                    _viewModel.DoLongTap();
                }
            };

            // The icon sprite and the loading view are both added under the button's first child.
            // SetIcon and SetLoading each show one of them and hide the other.
            _iconSceneObject = new SpriteReferenceSceneObject(gameButton.Game);

            var iconSceneObject = gameButton.Children[0];

            iconSceneObject.AddChild(_iconSceneObject);
            _iconLoadingView = uiFactory.CreateAndInitialize<IconLoadingView>();
            iconSceneObject.AddChild(_iconLoadingView);

            _iconSceneObject.Visible = _iconSceneObject.Active = false;
            _iconLoadingView.Visible = _iconLoadingView.Active = false;
        }

        /// <summary>
        /// Marks the view disposed, detaches from the view model, then disposes every extracted
        /// child and the overlay if one was created.
        /// </summary>
        public void Dispose()
        {
            IsDisposed = true;
            Unsubscribe(_viewModel);

            foreach (SceneObject sceneObject in Views)
            {
                sceneObject.Dispose();
            }

            if (_lockOverlay != null)
            {
                _lockOverlay.Dispose();
            }
        }

        IReadOnlyList<GameComponent> IScrollItem.Views { get { return Views; } }

        #region Data set

        /// <summary>
        /// Coming-soon data has no view model, so _viewModel is cleared and nothing is subscribed.
        /// After Reset, only the coming-soon icon part is visible.
        /// </summary>
        public void SetData(GameIconDataComingSoon model, int tag)
        {
            Unsubscribe(_viewModel);

            // just to reset progress bar state
            _currentState = ProgressState.None;

            Reset();

            _viewModel = null;

            Show(Part.ComingSoonIcon);
        }

        public void SetData(GameIconDataComingSoonWithoutLabel model, int tag)
        {
            Unsubscribe(_viewModel);

            // just to reset progress bar state
            _currentState = ProgressState.None;

            Reset();

            _viewModel = null;

            Show(Part.ComingSoonWithoutLabelIcon);
        }

        /// <summary>
        /// Unsubscribe must run before _viewModel is replaced so the handlers come off the old
        /// model. Subscribe runs last so its first progress sync works on parts that are already
        /// set up.
        /// </summary>
        public void SetData(GameIconDataLoading model, int tag)
        {
            Unsubscribe(_viewModel);

            // just to reset progress bar state
            _currentState = ProgressState.None;

            Reset();

            _viewModel = model.GameIconViewModel;

            SetLoading();
            ShowParts(model.GameIconViewModel);

            Show(Part.GameButton);

            ShowParts(_viewModel);

            SetupProgressState();

            Subscribe(_viewModel);
        }

        /// <summary>
        /// The sprite is desaturated when the game is coming soon; otherwise any earlier effect is
        /// removed.
        /// </summary>
        public void SetData(GameIconDataLoaded model, int tag)
        {
            Unsubscribe(_viewModel);

            // just to reset progress bar state
            _currentState = ProgressState.None;

            Reset();

            _viewModel = model.GameIconViewModel;

            SetIcon(model.SpriteFrameSheet, model.GameIconViewModel.GameModel.IsComingSoon);
            Show(Part.GameButton);

            ShowParts(_viewModel);

            SetupProgressState();

            Subscribe(_viewModel);
        }

        #endregion

        /// <summary>
        /// Gives the preloader part a mask effect with an identity transform.
        /// </summary>
        public void AddMask()
        {
            _components[Part.Preloader].Effect = new Mask(_game.RenderSupport)
            {
                Transform = new Matrix2D(1f, 0f, 0f, 1f)
            };
        }

        /// <summary>
        /// Handles Refreshed by re-applying the parts and progress state for the same view model.
        /// The sprite or loading view is left alone, because Reset only hides the top-level parts.
        /// </summary>
        private void OnRefreshed()
        {
            Unsubscribe(_viewModel);

            _currentState = ProgressState.None;

            Reset();
            Show(Part.GameButton);

            ShowParts(_viewModel);

            SetupProgressState();

            Subscribe(_viewModel);
        }
        
        /// <summary>
        /// The model's state is copied into _currentState first, so the OnProgressStateChanged call
        /// that Subscribe makes next sees no change and returns early. Example: for a model already
        /// Progressing, ShowProgress is posted here. Subscribe's sync then skips
        /// ShowStartAnimation, but OnProgressChanged still writes the current percentage.
        /// </summary>
        private void SetupProgressState()
        {
            _currentState = _viewModel.GameModel.ProgressState;

            if (_viewModel.GameModel.CanShowProgress)
            {
                Show(Part.Preloader);

                if (_currentState == ProgressState.Progressing)
                {
                    _preloader.PostStateMachineEvent(State.ShowProgress);
                }
                else
                {
                    _preloader.PostStateMachineEvent(State.ShowEmpty);

                    if (_currentState == ProgressState.Enqueued)
                    {
                        // The main featured game never shows the download icon.
                        if (!_viewModel.IsMainFeatured)
                        {
                            Show(Part.DownloadIcon);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order of effects: leaving Enqueued hides the download icon. Leaving Progressing posts
        /// the finish animation, while entering Progressing writes the current value and posts the
        /// start animation. Entering Enqueued shows the download icon again. Example: going from
        /// Progressing to Enqueued posts ShowFinishAnimation and then shows the download icon.
        /// </summary>
        private void OnProgressStateChanged()
        {
            if (_viewModel == null || _viewModel.IgnoreProgress || _currentState == _viewModel.GameModel.ProgressState)
            {
                return;
            }

            var oldState = _currentState;
            _currentState = _viewModel.GameModel.ProgressState;

            if (oldState == ProgressState.Enqueued)
            {
                if (!_viewModel.IsMainFeatured)
                {
                    Hide(Part.DownloadIcon);
                }
            }

            if (_currentState != ProgressState.Progressing)
            {
                if (oldState == ProgressState.Progressing)
                {
                    _preloader.PostStateMachineEvent(State.ShowFinishAnimation);
                }
            }
            else
            {
                _progressBar.Numeric.Value = _viewModel.GameModel.Progress;
                // Progress is multiplied by 100 and formatted with no decimals, so 0.456 shows as
                // "46%". The running label and the finish label get the same text.
                _progressText.Text = _progressTextFinish.Text = (_viewModel.GameModel.Progress * 100f).ToString("F0") + "%";

                _preloader.PostStateMachineEvent(State.ShowStartAnimation);
            }

            if (_currentState == ProgressState.Enqueued)
            {
                if (!_viewModel.IsMainFeatured)
                {
                    Show(Part.DownloadIcon);
                }
            }
        }

        /// <summary>
        /// The bar is only updated in the Progressing state; updates that arrive in any other state
        /// leave it unchanged.
        /// </summary>
        private void OnProgressChanged()
        {
            if (_viewModel == null || _viewModel.IgnoreProgress || _currentState != ProgressState.Progressing)
            {
                return;
            }

            _progressBar.Numeric.Value = _viewModel.GameModel.Progress;
            _progressText.Text = _progressTextFinish.Text = (_viewModel.GameModel.Progress * 100f).ToString("F0") + "%";
        }

        private void OnTooltipRequested(string text)
        {
            CreateLockOverlay()
                .WithText(text)
                .MovingPart_ShowElement();
        }

        /// <summary>
        /// The overlay is created on first use and parented under the SimpleLock part's first
        /// child; later calls reuse it.
        /// </summary>
        private LockLevelOverlay CreateLockOverlay()
        {
            if (_lockOverlay == null)
            {
                _lockOverlay = _uiFactory.CreateAndInitialize<LockLevelOverlay>();
                Get<SceneObject>(Part.SimpleLock).AddChild(_lockOverlay);
            }

            return _lockOverlay;
        }

        /// <summary>
        /// Hides only the top-level parts and resets the progress bar and both labels to zero. The
        /// icon sprite inside the game button keeps its state.
        /// </summary>
        private void Reset()
        {
            foreach (SceneObject sceneObject in Views)
            {
                sceneObject.Active = sceneObject.Visible = false;
            }

            if (_lockOverlay != null)
            {
                _lockOverlay.MovingPart_HideElement();
            }

            _progressBar.Numeric.Value = 0f;
            _progressText.Text = _progressTextFinish.Text = "0%";
        }

        /// <summary>
        /// The lock kinds are exclusive, checked in the order coming soon, pay-to-unlock, locked,
        /// then Facebook unlock. The New, Maintenance and gift-spins badges are independent of the
        /// lock kinds and of each other. Gift spins also need free-spins mode.
        /// </summary>
        private void ShowParts(GameIconViewModel vm)
        {
            if (vm.GameModel.IsComingSoon)
            {
                Show(Part.ComingSoon);
            }
            else if (vm.GameModel.IsPayToUnlock)
            {
                Show(Part.Lock);
            }
            else if (vm.GameModel.IsLocked)
            {
                Show(Part.SimpleLock);
            }
            else if (vm.GameModel.IsFacebookUnlock)
            {
                Show(Part.FacebookLock);
            }

            if (vm.GameModel.IsNew)
            {
                Show(Part.New);
            }

            if (vm.GameModel.IsMaintenance)
            {
                Show(Part.Maintenance);
            }

            if (vm.GameModel.IsGiftComingSoon && vm.IsFreeSpinsMode)
            {
                Show(Part.GiftSpins);
            }
        }

        private void SetIcon(SpriteFrameSheet sprite, bool isComingSoon)
        {
            _iconSceneObject.SpriteFrameSheetReference = sprite;

            if (isComingSoon)
            {
                _iconSceneObject.Effect = new Saturation(_iconSceneObject.RenderSupport);
                _iconSceneObject.ColorCorrectionModel.Saturation = 0f;
            }
            else if (_iconSceneObject.Effect != null)
            {
                _iconSceneObject.Effect = null;
            }

            Size icon = sprite.FrameArray[0].Dimension;
            Size parent = _iconSceneObject.Parent.Size;

            // Centres the first frame in its parent. For example, a 100×80 frame in a 120×120
            // parent is placed at (10, 20). The division is done in float, so an odd difference
            // gives a half-pixel offset.
            var c = new Vector2D((parent.Width - icon.Width) / 2f, (parent.Height - icon.Height) / 2f);

            _iconSceneObject.TransformModel.Position = c;

            _iconLoadingView.Visible = _iconLoadingView.Active = false;
            _iconSceneObject.Visible = _iconSceneObject.Active = true;
        }

        private void SetLoading()
        {
            _iconSceneObject.Visible = _iconSceneObject.Active = false;
            _iconLoadingView.Visible = _iconLoadingView.Active = true;
        }

        #region Model

        /// <summary>
        /// Each handler is called once before it is attached, so the view matches the model's
        /// current state right away. Progress events are subscribed only when the model can show
        /// progress.
        /// </summary>
        private void Subscribe(GameIconViewModel vm)
        {
            if (vm != null)
            {
                if (vm.GameModel.CanShowProgress)
                {
                    OnProgressStateChanged();
                    vm.GameModel.ProgressStateChanged += OnProgressStateChanged;

                    OnProgressChanged();
                    vm.GameModel.ProgressChanged += OnProgressChanged;
                }

                vm.GameModel.Refreshed += OnRefreshed;
                vm.TooltipRequested += OnTooltipRequested;
            }
        }

        /// <summary>
        /// All four handlers are removed whatever the value of CanShowProgress, so this matches
        /// either path taken by Subscribe.
        /// </summary>
        private void Unsubscribe(GameIconViewModel vm)
        {
            if (vm != null)
            {
                vm.GameModel.ProgressChanged -= OnProgressChanged;
                vm.GameModel.ProgressStateChanged -= OnProgressStateChanged;

                vm.GameModel.Refreshed -= OnRefreshed;

                vm.TooltipRequested -= OnTooltipRequested;
            }
        }

        #endregion

        // ReSharper disable once UnusedMethodReturnValue.Local
        private T Get<T>(string component) where T : SceneObject
        {
            // Returns the named part's first child, not the part itself. The cast throws
            // InvalidCastException if that child is a different type.
            return (T) _components[component].Children[0];
        }

        private void Show(string component)
        {
            var o = _components[component];
            o.Active = o.Visible = true;
        }
        private void Hide(string component)
        {
            var o = _components[component];
            o.Active = o.Visible = false;
        }
    }

    /// <summary>
    /// Tooltip overlay placed over the simple lock. WithText returns the overlay itself so calls
    /// can be chained.
    /// </summary>
    [SceneResource("MachineIcons/sceneBlueLine@.object", ScreenConstructor.UIViewIsGameObject)]
    public class LockLevelOverlay : UIControl
    {
        private SceneObject _movingPart;
        private TextRendererSceneObject _levelTxt;

        public LockLevelOverlay(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }

        public LockLevelOverlay WithText(string text)
        {
            _levelTxt.Text = text;

            return this;
        }

        public void MovingPart_Default()
        {
            // Each of these methods sends a fixed event name to the moving part's state machine.
            _movingPart.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void MovingPart_ShowElement()
        {
            _movingPart.StateMachine.SendEvent(new ParamEvent<string>("ShowElement"));
        }
        public void MovingPart_HideElement()
        {
            _movingPart.StateMachine.SendEvent(new ParamEvent<string>("HideElement"));
        }

        protected override void InitializeComponents()
        {
            // _movingPart and _levelTxt stay null until this runs, so WithText and the MovingPart
            // methods depend on it having run.
            _movingPart = _sceneObject.FindById<SceneObject>("MovingPart");
            _levelTxt = _movingPart.FindById<TextRendererSceneObject>("LevelTxt");

            base.InitializeComponents();
        }
    }
}
