/*
 * Shows the room-unlocked popup with the room name, the room icon and a countdown in hours, and
 * returns the player's choice. The share checkbox starts selected. Pressing Play closes the popup
 * with ShowAndShare if the box is selected and with Show otherwise. A timer refreshes the hours
 * text until the deadline passes or the popup closes. An analytics event is logged when the popup
 * opens and another when Play is pressed.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core;
using Evtero;
using Evtero.Scene.V2;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Settings;
using SF.Common.UI;
using UI.Common;
using Communicator.Core;
using SF.Common.Utils;

namespace SOLMETOR.Areas.MachineScreen.UnlockedNewRoom
{
	public class ShowUnlockedNewRoomCommand :  SF.Common.CommandBase
    {
        private readonly UIFactory _uiFactory;
	    private readonly RoomFeaturePathHelper _roomFeaturePathHelper;
	    private readonly RemoteResourceTypeResolver _remoteResourceTypeResolver;
        private readonly RenvatraAnalytics _analytics;
	    private readonly ShareSettings _shareSettings;
	    private readonly GameSession _gameSession;

        public ShowUnlockedNewRoomCommand(GameSession gameSession, UIFactory uiFactory, RoomFeaturePathHelper roomFeaturePathHelper, RemoteResourceTypeResolver remoteResourceTypeResolver, ShareSettings shareSettings,RenvatraAnalytics analytics)
        {
            _gameSession = gameSession;
            _uiFactory = uiFactory;
            _roomFeaturePathHelper = roomFeaturePathHelper;
            _remoteResourceTypeResolver = remoteResourceTypeResolver;
            _analytics = analytics;
	        _shareSettings = shareSettings;
	    }
        
        /// <summary>
        /// openInRoomRemainTime is a remaining time in milliseconds, counted from the moment this
        /// runs.
        /// </summary>
        public async Task<OperationResult<NewRoomUnlockedPopupDestination>> Execute(IViewContext viewContext, CancellationToken cancellationToken, GameModel game,long openInRoomRemainTime)
        {
	        if (!cancellationToken.IsCancellationRequested)
	        {
		        var content = _uiFactory.CreateAndInitialize<global::UI.Common.UnlockedNewRoom>();

		        // Both the visual checkbox and the IsSharingSelected flag are set, so the checkbox
		        // and the flag start in agreement.
		        content.ShareChb_Up();
				content.IsSharingSelected = true;

		        content.InitPopup();
				// The room's display name is taken from the first game listed in that room, so the
				// room must list at least one game or First throws.
				string roomname = _gameSession.Games.AllGamesInRoom(game.Room).First().Name;
		        content.DataModel.roomname = roomname;
		        var iconGame = GetIconSceneObject(game);
		        // With no icon found, the popup is shown without one.
		        if (iconGame != null)
		        {
					content.SetIcon(iconGame);
				}

		        var popup  = new PopupContract<NewRoomUnlockedPopupDestination>(content);
		        
                content.PlayCommand = () =>
		        {
                    _analytics.LogEvent("Worlds", string.Format("/{0}room/ok button", roomname), "");
			        var sharing = content.IsSharingSelected
				        ? NewRoomUnlockedPopupDestinationType.ShowAndShare
				        : NewRoomUnlockedPopupDestinationType.Show;
			        popup.DoClose(new NewRoomUnlockedPopupDestination(sharing,game));
		        };
				
				// The deadline is fixed once here, so every tick measures the remaining time
				// against the wall clock.
				var time = DateTime.Now;
		        time = time.AddMilliseconds(openInRoomRemainTime);

		        var timer = new GameTimer(0, 1000);

		        timer.Elapsed += () =>
		        {
			        var res = time - DateTime.Now;
			        var totalSec = res.TotalSeconds;
			        // Once the deadline has passed, the timer stops and the display is clamped to
			        // zero rather than going negative.
			        if (totalSec <= 0.0)
			        {
				        timer.Stop();
				        totalSec = 0.0;
			        }

			        // Rounds to the nearest hour with .NET's default banker's rounding. For
			        // example, 9000 s gives 2.5, which displays "2", and 5400 s gives 1.5, which
			        // displays "2".
			        content.DataModel.hours = Math.Round((totalSec / 3600)).ToString();
			        content.UpdateUpperLineWidth();
					content.CenterContent();
		        };

                _analytics.LogEvent("Worlds", string.Format("{0}room", roomname), "");
		        var result = await viewContext.Show(popup, cancellationToken);
		        // Stopping the timer after the popup closes keeps the tick handler from updating a
		        // view that is no longer shown.
		        timer.Stop();
		        // The popup is disposed only when the show was not cancelled.
		        if (!cancellationToken.IsCancellationRequested)
		        {
			        popup.Dispose();
		        }

		        return result;
			}
			
			// A cancelled token yields a None destination instead of an empty result.
			return new OperationResult<NewRoomUnlockedPopupDestination>(new NewRoomUnlockedPopupDestination(NewRoomUnlockedPopupDestinationType.None ));
		}

	    private SceneObject GetIconSceneObject(GameModel gameModel)
	    {
		    // The icon is looked up by the game's own room, unlike the game-unlock popup, which
		    // resolves the room through RemoteResourceTypeResolver.
		    return _roomFeaturePathHelper.GetSceneObject(ResourceType.RoomIcon, gameModel.Room, gameModel.GameId);
	    }

    }
}
