/*
 * Hosts a GameIconView's child views and feeds the view the data for one game icon. SetData shows
 * the icon at once when the provider has the sprite sheet locally. Otherwise it shows the loading
 * state and awaits an asynchronous fetch. One CancellationTokenSource is shared by SetData and
 * Dispose, so a newer call or disposal cancels the pending fetch.
 */
using System.Threading;
using Evtero;
using Evtero.Graphics;
using Evtero.Scene.V2;
using BRITEVEX.Shared.Common.Model;

namespace BRITEVEX.Shared.Machines.Views.GameIcon
{
    public class GameIconSceneObject : SceneObject
    {
        protected readonly GameIconView _view;
        private readonly GameIconProvider _gameIconProvider;

        private CancellationTokenSource _cancellationTokenSource;

        public GameIconView View { get { return _view; } }

        /// <summary>
        /// The base constructor takes its Game from the first child view, so the view needs at
        /// least one child.
        /// </summary>
        public GameIconSceneObject(GameIconView view, GameIconProvider gameIconProvider) : base(view.Views[0].Game)
        {
            _view = view;
            _gameIconProvider = gameIconProvider;

            Size = view.ItemSize;

            foreach (SceneObject sceneObject in _view.Views)
            {
                AddChild(sceneObject);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_cancellationTokenSource != null)
                {
                    _cancellationTokenSource.Cancel();
                }

                _view.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// This is async void, so exceptions from the awaited fetch do not reach the caller. Each
        /// call cancels the previous request first, which means only the latest call's result can
        /// replace the loading state.
        /// </summary>
        public async void SetData(GameIconViewModel data)
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
            }

            SpriteFrameSheet spriteSheet;

            if (_gameIconProvider.TryGetFromLocal(data.GameModel, out spriteSheet, true))
            {
                _view.SetData(new GameIconDataLoaded(data, spriteSheet), 0);
            }
            else
            {
                _view.SetData(new GameIconDataLoading(data), 0);

                _cancellationTokenSource = new CancellationTokenSource();
                var token = _cancellationTokenSource.Token;

                var loadingTask = _gameIconProvider.Get(data.GameModel, token);

                var result = await loadingTask;
                
                // A null result leaves the loading state in place; a request cancelled by a newer
                // call or by Dispose is dropped when it completes late.
                if (result != null && !token.IsCancellationRequested)
                {
                    _view.SetData(new GameIconDataLoaded(data, result), 0);
                }
            }
        }
    }
}
