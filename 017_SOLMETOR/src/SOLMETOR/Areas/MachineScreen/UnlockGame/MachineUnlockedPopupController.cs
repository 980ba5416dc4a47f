/*
 * Shows a popup announcing one or two newly unlocked slot games and reports how the player left
 * it, as a tuple of destination and whether the share checkbox was down. The controller passes its
 * GameId, Games and SlotState properties to ShowMachineUnlockedCommand when it starts, so they
 * must be set before that. The command builds the UnlockedNewGame view, places each game icon in
 * its container and sets the checkbox from ShareSettings. It then wires the buttons to close the
 * popup, starts an auto-close timer and awaits the view context. Once the popup closes it writes
 * the final sharing choice back to ShareSettings.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SOLMETOR.Core.Extensions;
using Core;
using Core.Controllers.Infra.Events;
using Evtero;
using Evtero.Scene.V2;
using BRITEVEX.Machines.Slots.Components.Infra;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Settings;
using SF.Common.UI;
using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Machines.UI.Popups.MachineUnlocked;
using UI.Common;
using Communicator.Core;
using SOLMETOR.Sharing;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using SF.Common.Utils;

namespace SOLMETOR.Areas.MachineScreen.UnlockGame
{
    /// <summary>
    /// Item1 is where the player chose to go and Item2 is whether the share checkbox was down at
    /// the moment the popup closed.
    /// </summary>
    public class MachineUnlockedPopupController : ControllerWithResultBase<Tuple<MachineUnlockedPopupDestination, bool>>
    {
        private readonly GameSession _gameSession;
        private readonly UIFactory _uiFactory;
        private readonly IOverlayFactory _loadingOverlayFactory;
        private readonly ControllerFactory _controllerContext;

        private readonly ShowMachineUnlockedCommand _showMachineUnlockedCommand;

        /// <summary>
        /// GameId, Games and SlotState are read only in OnStart and passed to the command
        /// unchanged.
        /// </summary>
        public int GameId { get; set; }
        public GameModel[] Games { get; set; }
        public SlotStateProvider SlotState { get; set; }

        public MachineUnlockedPopupController(CommandFactory commandFactory, GameSession gameSession, UIFactory uiFactory, IOverlayFactory loadingOverlayFactory, ControllerFactory controllerContext)
        {
            _gameSession = gameSession;
            _uiFactory = uiFactory;
            _loadingOverlayFactory = loadingOverlayFactory;
            _controllerContext = controllerContext;
            _showMachineUnlockedCommand = commandFactory.Get<ShowMachineUnlockedCommand>();
        }

        protected override void OnInitialize()
        {
        }

        /// <summary>
        /// Declared async void, so nothing awaits it; the controller reports its end only through
        /// Complete.
        /// </summary>
        protected override async void OnStart()
        {
            // StopToken ties the popup's lifetime to this controller, so stopping the controller
            // also cancels the show.
            var okResult = (await _showMachineUnlockedCommand.Execute(ViewContext, StopToken, GameId,Games,SlotState));
            if (okResult.IsCompleted)
            {
                Complete(okResult.Result);
            }
            else
            {
                // Any result that is not completed, such as a cancelled show, becomes Close with
                // sharing off.
                Complete(new Tuple<MachineUnlockedPopupDestination, bool>(MachineUnlockedPopupDestination.Close, false));
            }

        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
        }
    }

    public class ShowMachineUnlockedCommand : SF.Common.CommandBase
    {
        private readonly UIFactory _uiFactory;
        private readonly ShareSettings _shareSettings;
        private readonly RoomFeaturePathHelper _roomFeaturePathHelper;
        private readonly RemoteResourceTypeResolver _remoteResourceTypeResolver;
        private readonly GameSession _gameSession;
        private readonly ISocialNetwork _socialNetwork;

        public ShowMachineUnlockedCommand(UIFactory uiFactory, ShareSettings shareSettings,
            RoomFeaturePathHelper roomFeaturePathHelper, RemoteResourceTypeResolver remoteResourceTypeResolver,
            GameSession gameSession,
            ISocialNetwork socialNetwork)
        {
            _uiFactory = uiFactory;
            _shareSettings = shareSettings;
            _roomFeaturePathHelper = roomFeaturePathHelper;
            _remoteResourceTypeResolver = remoteResourceTypeResolver;
            _gameSession = gameSession;
            _socialNetwork = socialNetwork;
        }

        /// <summary>
        /// Returns an empty OperationResult without building any view if the token is already
        /// cancelled.
        /// </summary>
        public async Task<OperationResult<Tuple<MachineUnlockedPopupDestination, bool>>> Execute(IViewContext viewContext,
            CancellationToken cancellationToken,
            int currentGameId,GameModel[] games,
            SlotStateProvider slotState)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                var content = _uiFactory.CreateAndInitialize<UnlockedNewGame>();
                content.DataModel.Title = "Whoopee!";
                // Only the first two entries of games are used, and games[0] is always read, so
                // the array must hold at least one game. With two or more games, the second icon
                // goes into GameContainer1.
                if (games.Length >= 2)
                {
                    content.Mode_Two();
                    SetIcon(content, GetIconSceneObject(games[1]), 1);
                }
                else
                {
                    content.Mode_One();
                }

                SetIcon(content, GetIconSceneObject(games[0]), 0);
                // The stored preference is awaited before the buttons are wired, so the checkbox
                // shows the stored choice from its first frame.
                var isSharingChecked = await _shareSettings.ShouldBeShareCheckboxSelected(); 
                content.ShareBox.Down = isSharingChecked;

                var popup = new PopupContract<Tuple<MachineUnlockedPopupDestination, bool>>(content);

                // Each close handler reads ShareBox.Down when it fires, so the result reflects any
                // toggling the player did.
                content.PlayCommand = () =>
                {
                    popup.DoClose(new Tuple<MachineUnlockedPopupDestination, bool>(MachineUnlockedPopupDestination.Play, content.ShareBox.Down));
                };
                content.BackCommand = () =>
                {
                    popup.DoClose(new Tuple<MachineUnlockedPopupDestination, bool>(MachineUnlockedPopupDestination.Back, content.ShareBox.Down));
                };

                // Accepting the popup means the same as pressing Play.
                popup.OnAccept = () =>
                {
                    popup.DoClose(new Tuple<MachineUnlockedPopupDestination, bool>(MachineUnlockedPopupDestination.Play, content.ShareBox.Down));
                };

                var keepSpinningMode = false;
                // When the first unlocked game is the one being played, the Play button switches
                // to keep-spinning mode. Whatever button closes the popup, the result is then
                // forced to Close. For example, with currentGameId 12 and games[0].GameId 12,
                // pressing Play yields (Close, share).
                if (games[0].GameId == currentGameId)
                {
                    content.Mode_PlayBtn_UpKeepSpinning();
                    keepSpinningMode = true;
                }

                // Linked to the caller's token, so the auto-close timer is cancelled either by the
                // caller or by this method once the popup has closed.
                var autoCloseTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                // The flag is true while autospins or freespins run. The factory only wraps the
                // sharing status supplied by StartAutoClose into a Close result.
                var autoCloseTimer = popup.StartAutoClose(slotState.IsAutospins || slotState.IsFreespins, (sharingStatus) =>
                {
                    return new Tuple<MachineUnlockedPopupDestination, bool>(MachineUnlockedPopupDestination.Close, sharingStatus);
                }, content, _gameSession, _socialNetwork, autoCloseTokenSource.Token);

                var result = await viewContext.Show(popup, cancellationToken);
                if (keepSpinningMode)
                {
                    // The checkbox state is kept, but any destination the player picked is
                    // replaced.
                    result =
                        new OperationResult<Tuple<MachineUnlockedPopupDestination, bool>>(
                            new Tuple<MachineUnlockedPopupDestination, bool>(
                                MachineUnlockedPopupDestination.Close, content.ShareBox.Down));
                }

                // The timer is stopped only after Show returns, so it cannot close a popup that is
                // already gone.
                autoCloseTokenSource.Cancel();
                autoCloseTimer?.Stop();

                // Sharing stays enabled only for a completed result with the checkbox down; a
                // cancelled show turns it off.
                _shareSettings.SetSharingEnabled(result.IsCompleted && result.Result.Item2);
                popup.Dispose();

                return result;
            }
            else
            {
                return new OperationResult<Tuple<MachineUnlockedPopupDestination, bool>>();
            }
        }

        private SceneObject GetIconSceneObject(GameModel gameModel)
        {
            // The icon is looked up by the room that the resolver maps this game id to, together
            // with the game id itself.
            return _roomFeaturePathHelper.GetSceneObject(ResourceType.Icon, _remoteResourceTypeResolver.GetRoomIdForGameId(gameModel.GameId), gameModel.GameId);
        }

        private void SetIcon(UnlockedNewGame content, SceneObject gameIcon, int index)
        {
            // The container id is built from the index, so index 0 maps to GameContainer0 and
            // index 1 to GameContainer1.
            var icon = content.FindById<SceneObject>("GameContainer" + index);
            // Resetting the position puts the icon at the container's origin before it is detached
            // from its old parent and reattached here.
            gameIcon.TransformModel.Position = Vector2D.Zero;
            icon.AddChild(gameIcon.ExtractedFromParent());
        }
    }
}
