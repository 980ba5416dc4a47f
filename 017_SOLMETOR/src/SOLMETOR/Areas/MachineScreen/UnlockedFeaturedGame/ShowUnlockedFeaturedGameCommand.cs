/*
 * Shows the popup announcing a newly unlocked featured game and returns where the player should go
 * next. Execute fills the popup with the game's name and room icon and logs analytics when it
 * opens and when play is pressed. A repeating timer keeps a countdown of remaining hours refreshed
 * until the view returns.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Core;
using SOLMETOR.Areas.MachineScreen.UnlockedNewRoom;
using SOLMETOR.Sharing;
using Evtero;
using SF.Common;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Settings;
using UI.Common;

namespace SOLMETOR.Areas.MachineScreen.UnlockedFeaturedGame
{
    public class ShowUnlockedFeaturedGameCommand : CommandBase
    {
        private readonly UIFactory _uiFactory;
        private readonly RoomFeaturePathHelper _roomFeaturePathHelper;
        private readonly RemoteResourceTypeResolver _remoteResourceTypeResolver;
        private readonly RenvatraAnalytics _analytics;
        private readonly ShareSettings _shareSettings;

        public ShowUnlockedFeaturedGameCommand(UIFactory uiFactory, RoomFeaturePathHelper roomFeaturePathHelper, RemoteResourceTypeResolver remoteResourceTypeResolver, RenvatraAnalytics analytics, ShareSettings shareSettings)
        {
            _uiFactory = uiFactory;
            _roomFeaturePathHelper = roomFeaturePathHelper;
            _remoteResourceTypeResolver = remoteResourceTypeResolver;
            _analytics = analytics;
            _shareSettings = shareSettings;
        }
        public async Task<OperationResult<NewRoomUnlockedPopupDestination>> Execute(IViewContext viewContext, CancellationToken cancellationToken, GameModel game, long openInRoomRemainTime)
        {
            // A cancelled token returns a result carrying destination type None without building
            // any UI.
            if (cancellationToken.IsCancellationRequested)
                return new OperationResult<NewRoomUnlockedPopupDestination>(new NewRoomUnlockedPopupDestination(NewRoomUnlockedPopupDestinationType.None));
            var content = _uiFactory.CreateAndInitialize<global::UI.Common.UnlockedFeaturedGame>();
            // With sharing hidden and deselected here, PlayCommand picks ShowGame unless
            // IsSharingSelected is set again later.
            content.ShareChb_Hide();
            content.IsSharingSelected = false;
            content.InitPopup();
            content.DataModel.SlotName = game.Name;
            content.SetIcon(GetIconSceneObject(game));
            var popup = new PopupContract<NewRoomUnlockedPopupDestination>(content);
            content.PlayCommand = () =>
            {
                _analytics.LogEvent("Worlds", string.Format("/{0}game/ok button", game.Name));
                var unlockType = content.IsSharingSelected ? NewRoomUnlockedPopupDestinationType.ShowGameAndShare : NewRoomUnlockedPopupDestinationType.ShowGame;
                popup.DoClose(new NewRoomUnlockedPopupDestination(unlockType, game));
            };
            // The deadline is the current local time plus the remaining milliseconds, for example
            // 5,400,000 ms from now.
            var dt = DateTime.Now;
            dt = dt.AddMilliseconds(openInRoomRemainTime);

            var timer = new GameTimer(0f, 1000f);
            timer.Elapsed += () =>
            {
                // hour holds the remaining seconds, clamped to zero, and the timer stops once the
                // deadline passes. Dividing by 3600 and rounding gives whole hours: 5400 s is 1.5,
                // which Math.Round's to-even rule makes 2.
                var time = dt - DateTime.Now;
                var hour = time.TotalSeconds;
                if (hour <= 0)
                {
                    timer.Stop();
                    hour = 0;
                }

                content.DataModel.hours = Math.Round(hour / (60 * 60)).ToString();
                content.UpdateUpperLineWidth();
                content.CenterContent();
            };
            _analytics.LogEvent("Worlds", $"{game.Name}game");
            var res = await viewContext.Show(popup, cancellationToken);
            // The countdown timer stops as soon as the view returns so it no longer updates the
            // content; the popup is disposed only on an uncancelled finish.
            timer.Stop();
            if (!cancellationToken.IsCancellationRequested)
                popup.Dispose();
            return res;
        }

        private Evtero.Scene.V2.SceneObject GetIconSceneObject(GameModel gameModel)
        {
            // The icon comes from the room that the resolver maps the game id to.
            return _roomFeaturePathHelper.GetSceneObject(ResourceType.Icon, _remoteResourceTypeResolver.GetRoomIdForGameId(gameModel.GameId), gameModel.GameId);
        }
    }
}
