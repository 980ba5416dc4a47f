/*
 * Banner version of the icon view. It keeps the base lock, download and progress handling, but
 * never shows Featured or JustForYou and recomputes New. Long touches on its BannerBtn button go
 * to the scene's CancelCommand. Progress updates fill the bar and a whole-number percent label.
 */
namespace SOLMETOR.Areas.LobbyScreen.GameIcon
{
    using System;
    using global::UI.Lobby;
    using RemoteResources;
    using BRITEVEX.Shared.Common.Model;
    using BRITEVEX.Shared.Machines.Logic;

    public class GameBannerElementsView : IconElementsView<BannerElements>
    {
        #region Constructors

        public GameBannerElementsView(BannerElements sceneObject, GameModel gameModel,
                                      IRemoteResourceManager<int, RemoteResource> remoteResourceManager)
            : base(sceneObject, gameModel, remoteResourceManager)
        {
        }

        #endregion

        #region Members

        protected override void ShowParts()
        {
            base.ShowParts();
            ShowOnCondition(Part.Featured, false);
            ShowOnCondition(Part.JustForYou, false);

            // Unlike the base rule, New here requires IsFeaturedOriginal rather than IsFeatured
            // being false.
            bool IsNew = _gameModel.IsNew && _gameModel.IsFeaturedOriginal && !_gameModel.IsComingSoon &&
                         _gameModel.OpenInRoomRemainTime == 0;

            ShowOnCondition(Part.Featured, false);
            ShowOnCondition(Part.New, IsNew);
        }

        protected override void CreateButton()
        {
            // Runs from the base constructor. The method group binds to the base touch filter,
            // which gates long touches before this class's OnLongTouch runs.
            _button = Get<Evtero.Scene.V2.Widgets.Button>("BannerBtn");
            _button.TouchEvent += OnLongTouch;
        }

        protected override void OnProgressChanged()
        {
            if (_sceneObject != null)
            {
                _progressBar.Numeric.Value = _gameModel.Progress;
                // A Progress of 0.456 gives the label "46".
                _sceneObject.DataModel.Percent = (_gameModel.Progress * 100).ToString("F0");
            }
        }

        protected override void OnDownloaded(ProgressState prevState, ProgressState currentState)
        {
        }

        protected override void OnLongTouch()
        {
            _sceneObject.CancelCommand?.Invoke();
        }

        protected override void Unsubscribe()
        {
            // Also runs on each model refresh, so both commands are cleared then too, not only on
            // Dispose.
            _sceneObject.CancelCommand = null;
            _sceneObject.BannerCommand = null;
            base.Unsubscribe();
        }

        #endregion
    }
}
