/*
 * Turns the destination chosen by the unlock popup into a navigation event, dispatched as a
 * bubbling event from the given controller. Show and ShowAndShare scroll to the game's room, and
 * ShowGame scrolls unless the game is the last active one. Play switches to the game only when it
 * is ready to run, and scrolls to it otherwise.
 */
using System;
using SOLMETOR.Areas.MachineScreen.UnlockedNewRoom;
using Core;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.Assets;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Machines.Controllers.Events;
using Evtero;
using RemoteResources;
using XLog;
using BRITEVEX.Shared.Navigation.Events;

namespace SOLMETOR.Areas.MachineScreen.UnlockGame
{
    public class RoomScrollEventCommand : CommandBase
    {
        public void Execute(
        ControllerBase controller,
        OperationResult<NewRoomUnlockedPopupDestination> handleResult,
        AppSettings appSettings,
        IRemoteResourceManager<int, RemoteResource> remoteResourceManager)
        {
            // Nothing is dispatched for an incomplete result or a None destination. A type not
            // handled below also dispatches nothing.
            if (handleResult.IsCompleted && handleResult.Result.Type != NewRoomUnlockedPopupDestinationType.None)
            {
                if (handleResult.Result.Type == NewRoomUnlockedPopupDestinationType.ShowAndShare)
                {
                    var game = handleResult.Result.Game;
                    controller.DispatchBubblingEvent(new ScrollToRoomEvent(game));
                }
                else if (handleResult.Result.Type == NewRoomUnlockedPopupDestinationType.Show)
                {
                    var game = handleResult.Result.Game;
                    controller.DispatchBubblingEvent(new ScrollToRoomEvent(game));
                }
                else if (handleResult.Result.Type == NewRoomUnlockedPopupDestinationType.ShowGame)
                {
                    var game = handleResult.Result.Game;
                    // Skips scrolling when the game is already the last active one; the stored id
                    // is cast to int for the comparison.
                    if (game.GameId != (int)appSettings.LastActiveGameId)
                    {
                        controller.DispatchBubblingEvent(new ScrollToRoomEvent(game));
                    }
                }
                else if (handleResult.Result.Type == NewRoomUnlockedPopupDestinationType.Play)
                {
                    var game = handleResult.Result.Game;
                    // Switches only when no app update is required, the game's resources are
                    // downloaded, and they have no pending update. In any other case it scrolls to
                    // the game's room instead.
                    if (!game.AppUpdateRequired && remoteResourceManager.IsDownloaded(game.GameId) && !remoteResourceManager.GetStatus(game.GameId).HasUpdate)
                    {
                        controller.DispatchBubblingEvent(new SwitchGameEvent(game));
                    }
                    else
                    {
                        controller.DispatchBubblingEvent(new ScrollToRoomEvent(game));
                    }
                }
            }
        }
    }
}
