/*
 * Shows a game banner on which only the New badge can appear. ShowParts hides every other part
 * without running the base logic, and each other hook is empty. As a result no button is wired,
 * buttons are never locked, no model events are subscribed, and the banner stays as it was built.
 */
namespace SOLMETOR.Areas.LobbyScreen.GameIcon
{
    using global::UI.Lobby;
    using RemoteResources;
    using BRITEVEX.Shared.Common.Model;
    using BRITEVEX.Shared.Machines.Logic;

    public class BannerElementsView : GameBannerElementsView
    {
        #region Constructors

        public BannerElementsView(BannerElements sceneObject, GameModel gameModel, 
                                      IRemoteResourceManager<int, RemoteResource> remoteResourceManager)
            : base(sceneObject, gameModel, remoteResourceManager)
        {   
        }

        #endregion

        #region Members

        protected override void ShowParts()
        {
            ShowOnCondition(Part.Lock, false);
            ShowOnCondition(Part.ComingSoon, false);
            ShowOnCondition(Part.Featured, false);
            ShowOnCondition(Part.Maintenance, false);
            ShowOnCondition(Part.DownloadIcon, false);
            ShowOnCondition(Part.InProgress, false);
            ShowOnCondition(Part.Cancel, false);
            ShowOnCondition(Part.JustForYou, false);

            // New needs a non-null model that is new and originally featured, not coming soon, and
            // with no in-room opening time left; any false condition hides it.
            bool IsNew = _gameModel != null && _gameModel.IsNew && _gameModel.IsFeaturedOriginal && !_gameModel.IsComingSoon &&
                         _gameModel.OpenInRoomRemainTime == 0;

            ShowOnCondition(Part.New, IsNew);
        }

        protected override void CreateButton()
        {
        }

        protected override void OnProgressChanged()
        {
        }

        protected override void OnLongTouch()
        {
        }

        protected override void OnDownloaded(ProgressState prevState, ProgressState currentState)
        {
        }

        protected override void Subscribe()
        {
        }

        protected override void Unsubscribe()
        {
        }

        #endregion
    }
}
