/*
 * Binds a lobby icon scene object to a GameModel. Named child parts are shown or hidden from model
 * flags and the remote resource status, buttons are locked or unlocked, long touches become a
 * hook, and download progress state drives the progress parts. The constructor stores its inputs,
 * finds the progress bar and runs CreateButton, ShowParts and Subscribe, so these virtual members
 * run before any subclass constructor body. Progress events are followed only for games that are
 * neither coming soon nor in maintenance. Refreshed is always followed and replays the whole
 * sequence.
 */
namespace SOLMETOR.Areas.LobbyScreen.GameIcon
{
    using SF.Common.Utils;
    using RemoteResources;
    using Evtero.Events;
    using Evtero.Scene.V2.Widgets;
    using SF.Common.UI;
    using BRITEVEX.Shared.Common.Model;
    using System;
    using System.Linq;
    using BRITEVEX.Shared.Machines.Logic;
    using Evtero.Scene.V2;
    using Evtero.Models;
    using Evtero.Components;

    public abstract class IconElementsView<TUIControl> where TUIControl : UIControl
    {
        #region Members

        protected readonly TUIControl _sceneObject;
        protected readonly GameModel _gameModel;
        private readonly IRemoteResourceManager<int, RemoteResource> _remoteResourceManager;
        /// <summary>
        /// Last ProgressState seen, against which transitions are judged. It starts at the enum
        /// default and is reset to Idle on refresh.
        /// </summary>
        private ProgressState _currentState;

        protected readonly ProgressBar _progressBar;

        /// <summary>
        /// Set by CreateButton. Subclasses with an empty CreateButton leave it null, which Dispose
        /// allows for.
        /// </summary>
        protected Button _button;

        #endregion

        #region Abstract Members

        protected abstract void OnLongTouch();

        protected abstract void OnDownloaded(ProgressState prevState, ProgressState currentState);

        protected abstract void OnProgressChanged();

        #endregion

        #region Public Properties

        public TransformModel Model => _sceneObject.TransformModel;

        public SceneObject SceneObject => _sceneObject;

        #endregion

        #region Constructors

        public IconElementsView(TUIControl sceneObject, GameModel gameModel, IRemoteResourceManager<int, RemoteResource> remoteResourceManager)
        {
            _sceneObject = sceneObject;
            _gameModel = gameModel;
            _remoteResourceManager = remoteResourceManager;
			// Found before Init, so the first OnProgressChanged call in Subscribe can use it.
			_progressBar = Get<ProgressBar>(Part.ProgressBar);
            Init();
        }

        #endregion

        #region Initialize

        /// <summary>
        /// ShowParts sets the parts first; Subscribe then calls the progress handlers at once,
        /// which correct them to the current download state.
        /// </summary>
        private void Init()
        {
            CreateButton();
            ShowParts();
            Subscribe();
        }

        protected virtual void CreateButton()
        {
            // First throws if BtnContainer holds no Button.
            _button = Get<SceneObject>(Part.GameButton).FindByType<Button>().First();
            _button.TouchEvent += OnLongTouch;
        }

        #endregion

        #region Background touch

        /// <summary>
        /// Every long touch is cancelled on the object, even when the hook is then skipped because
        /// a download is running or the game is in maintenance.
        /// </summary>
        protected void OnLongTouch(SceneObject o, AbstractTouchEvent t)
        {
            if (t is LongTouchEvent && _sceneObject != null)
            {
                o.SendEvent(new CancelTouchEvent(t.Touch));
                if (_gameModel.ProgressState != ProgressState.InProgress 
					&& !_gameModel.IsMaintenance)
                {
                    OnLongTouch();
                }
            }
        }

        #endregion

        #region Progress

        /// <summary>
        /// First undoes what the previous state showed, then shows the current state's parts.
        /// InProgress to Installing hides progress and cancel and shows the download icon. Idle or
        /// InProgress to Downloaded hides both and calls OnDownloaded. Installing to Downloaded
        /// only hides the download icon.
        /// </summary>
        protected virtual void OnProgressStateChanged()
        {
            ProgressState prevState = _currentState;
            _currentState = _gameModel.ProgressState;

            if (prevState == ProgressState.Installing)
            {
                Hide(Part.DownloadIcon);
            }
            else if (prevState == ProgressState.InProgress)
            {
                Hide(Part.InProgress);
                Hide(Part.Cancel);
            }
            if (_currentState == ProgressState.InProgress)
            {
                Show(Part.InProgress);
                Show(Part.Cancel);
            }
            if (prevState == ProgressState.InProgress && _currentState == ProgressState.Downloaded ||
                prevState == ProgressState.Idle && _currentState == ProgressState.Downloaded)
            {
                Hide(Part.InProgress);
                Hide(Part.Cancel);
                OnDownloaded(prevState, _currentState);
            }
            else if (prevState == ProgressState.InProgress && _currentState == ProgressState.Installing)
            {
                Show(Part.DownloadIcon);
                Hide(Part.Cancel);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Resetting to Idle makes the next check compare against Idle: a model that is already
        /// Downloaded reports Idle to Downloaded, and OnDownloaded runs again.
        /// </summary>
        private void OnRefreshed()
        {
            Unsubscribe();
            _currentState = ProgressState.Idle;
            ShowParts();
            Subscribe();
        }

        #endregion

        #region Showning

        /// <summary>
        /// Buttons lock for locked or coming-soon games, but the Lock part shows only when the game
        /// is locked and not coming soon. New is hidden for featured games and while in-room time
        /// remains. The download icon needs a supported, non-embedded game that is not yet
        /// downloaded or downloading, and that is not locked, in maintenance, coming soon or
        /// waiting for an app update.
        /// </summary>
        protected virtual void ShowParts()
        {
            bool lockCondition = _gameModel.IsLocked || _gameModel.IsComingSoon; 
            LockButton(lockCondition);
            ShowOnCondition(Part.Lock, _gameModel.IsLocked && !_gameModel.IsComingSoon);
            ShowOnCondition(Part.ComingSoon, _gameModel.IsComingSoon);
            ShowOnCondition(Part.JustForYou, _gameModel.OpenInRoomRemainTime > 0 && !_gameModel.IsComingSoon);
            ShowOnCondition(Part.Featured, _gameModel.IsFeatured && !_gameModel.IsComingSoon);
            ShowOnCondition(Part.Maintenance, _gameModel.IsMaintenance);
            ShowOnCondition(Part.New, _gameModel.IsNew && !_gameModel.IsFeatured && !_gameModel.IsComingSoon &&
                                      _gameModel.OpenInRoomRemainTime == 0);
			RemoteResourceStatus r = _remoteResourceManager.GetStatus(_gameModel.GameId, false);
            bool showDownloadIcon = !_gameModel.IsEmbedded &&
                                    !_gameModel.IsComingSoon &&
                                    _gameModel.IsSupportedByCode &&
                                    !r.IsDownloaded &&
                                    !r.IsDownloading &&
                                    !_gameModel.IsMaintenance &&
                                    !_gameModel.IsLocked &&
                                    !_gameModel.AppUpdateRequired;
            ShowOnCondition(Part.DownloadIcon, showDownloadIcon);
            ShowOnCondition(Part.InProgress, r.IsDownloading);
            ShowOnCondition(Part.Cancel, r.IsDownloading);
        }

        /// <summary>
        /// Affects every Button under the icon. Touch is toggled, and each button's state machine,
        /// if it has one, gets "dis" when locked or "up" when unlocked.
        /// </summary>
        protected void LockButton(bool lockCondition)
        {
            var buttons = _sceneObject.FindByType<Button>();
            foreach (var button in buttons)
            {
                SceneObject sceneObject = button as SceneObject;
                sceneObject.IsTouchable = !lockCondition;
                sceneObject.StateMachine?.SendEvent(new ParamEvent<string>(lockCondition ? "dis" : "up"));
            }
        }
        #endregion

        #region Members

        /// <summary>
        /// Each handler runs once before it is attached, so the view matches the model's current
        /// state straight away.
        /// </summary>
        protected virtual void Subscribe()
        {
            if (!_gameModel.IsComingSoon && !_gameModel.IsMaintenance)
            {
                OnProgressStateChanged();
                _gameModel.ProgressStateChanged += OnProgressStateChanged;
                OnProgressChanged();
                _gameModel.ProgressChanged += OnProgressChanged;
            }

            _gameModel.Refreshed += OnRefreshed;
        }

        /// <summary>
        /// Removes all three handlers even if some were never added; removing a handler that is not
        /// attached is a no-op.
        /// </summary>
        protected virtual void Unsubscribe()
        {
            _gameModel.ProgressChanged -= OnProgressChanged;
            _gameModel.ProgressStateChanged -= OnProgressStateChanged;
            _gameModel.Refreshed -= OnRefreshed;
        }

        protected T Get<T>(string component) where T : SceneObject
        {
            return _sceneObject.FindById<T>(component);
        }

        protected void ShowOnCondition(string component, bool condition)
        {
            if (condition)
            {
                Show(component);
            }
            else
            {
                Hide(component);
            }
        }

        protected void Show(string component)
        {
            SceneObject sceneObject = Get<SceneObject>(component);
            if (sceneObject != null)
            {
                // A part missing from the scene is ignored, so variants without some children
                // still work.
                sceneObject.Active = sceneObject.Visible = true;
            }
        }

        protected void Hide(string component)
        {
            SceneObject sceneObject = Get<SceneObject>(component);
            if (sceneObject != null)
            {
                sceneObject.Active = sceneObject.Visible = false;
            }
        }

        #endregion



        #region Parts

        /// <summary>
        /// Child ids looked up with FindById; they must match the ids in the icon's scene.
        /// </summary>
        public static class Part
        {
            public static string GameButton = "BtnContainer";

            public static string Lock = "Lock";

            public static string ComingSoon = "Comingsoon";

            public static string Featured = "Featured";

            public static string Maintenance = "Maintenance";

            public static string New = "New";

            public static string DownloadIcon = "DownloadIcon";

            public static string InProgress = "slot_in_progress";

            public static string Cancel = "Cancel";

            public static string ProgressBar = "Progress";

            public static string JustForYou = "JustForYou";
        }

        #endregion

        /// <summary>
        /// Unsubscribes before disposing, so model events no longer reach a disposed view.
        /// </summary>
        public void Dispose()
        {
            Unsubscribe();
            if (_button != null)
            {
                _button.TouchEvent -= OnLongTouch;
            }
            _sceneObject.ExtractedFromParent().Dispose();
        }
    }
}
