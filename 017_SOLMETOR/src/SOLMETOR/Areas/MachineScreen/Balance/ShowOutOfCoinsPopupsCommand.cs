/*
 * Shows the three out-of-coins popups for the machine screen and hands back the player's choice.
 * Each public method returns an empty OperationResult without showing anything when the token is
 * already cancelled. Otherwise it builds a popup through one of the private factory methods,
 * awaits viewContext.Show, disposes the popup once Show returns and returns the show result. The
 * not-enough-coins path first refreshes the session user from the lobby API behind an overlay, so
 * that popup opens after the stored user has been updated.
 */
using System.Threading;
using System.Threading.Tasks;
using Core;
using Core.Utils;
using SF.Common;
using SF.Common.UI;
using BRITEVEX.Machines.UI.Popups.OutOfCoins;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Login;
using UI.Common;

namespace SOLMETOR.Areas.MachineScreen.Balance
{
    /// <summary>
    /// All fields are readonly and set only in the constructor, so one instance can serve repeated
    /// popup calls.
    /// </summary>
    public class ShowOutOfCoinsPopupsCommand : CommandBase
    {
        private readonly UIFactory _uiFactory;
        private readonly LobbyApi _lobbyApi;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly GameSession _gameSession;
        private readonly IOverlayFactory _overlayFactory;

        public ShowOutOfCoinsPopupsCommand(UIFactory uiFactory, LobbyApi lobbyApi, ExecutionStrategies executionStrategies,
            GameSession gameSession, IOverlayFactory overlayFactory)
        {
            _uiFactory = uiFactory;
            _lobbyApi = lobbyApi;
            _executionStrategies = executionStrategies;
            _gameSession = gameSession;
            _overlayFactory = overlayFactory;
        }

        /// <summary>
        /// The lobby button closes this popup with GoToLobby; any other outcome comes from whatever
        /// viewContext.Show resolves to.
        /// </summary>
        public async Task<OperationResult<OutOfCoinsFirstTimeResult>> ExecuteFirstOutOfCoins(IViewContext viewContext, CancellationToken cancellationToken)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                var outOfCoinsFirstTimeContent = _uiFactory.CreateAndInitialize<OutOfCoinsFirstTime>();

                try
                {
                    // A cancellation during this short pause is caught and swallowed, so the
                    // method still builds the popup and passes the same token on to Show.
                    await Task.Delay(100, cancellationToken);
                }
                catch (System.OperationCanceledException) { }

                Popup<OutOfCoinsFirstTimeResult> firstOutOfCoinsPopup = CreateFirstOutOfCoinsPopup(outOfCoinsFirstTimeContent);

                // Prepare runs after the contract has wired LobbyCommand and just before the popup
                // is shown.
                outOfCoinsFirstTimeContent.Prepare();

                var showResult =
                    await viewContext.Show<OutOfCoinsFirstTimeResult>(firstOutOfCoinsPopup, cancellationToken);
                // Disposed as soon as Show returns, so every call works on a freshly created
                // popup.
                firstOutOfCoinsPopup.Dispose();
                return showResult;
            }

            return new OperationResult<OutOfCoinsFirstTimeResult>();
        }

        public async Task<OperationResult<OutOfCoinsResult>> ExecuteNotEnoughCoins(IViewContext viewContext, CancellationToken cancellationToken)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                // Awaited before the popup is built, so the session user is replaced first when
                // the lobby call succeeds.
                await UpdateUserBalance(viewContext);

                var notEnoughCoinsPopup = CreateNotEnoughCoinsPopup();
                var showResult = await viewContext.Show(notEnoughCoinsPopup, cancellationToken);

                notEnoughCoinsPopup.Dispose();
                return showResult;
            }

            return new OperationResult<OutOfCoinsResult>();
        }

        /// <summary>
        /// The overlay handle is disposed when the fetch ends, even if it throws. An AppException
        /// from GetUserInfo is turned into a null result, and in that case the session user is left
        /// unchanged.
        /// </summary>
        private async Task UpdateUserBalance(IViewContext viewContext)
        {
            using (_overlayFactory.Show(viewContext))
            {
                var user = await Exec.AsyncBlock(() => _lobbyApi.GetUserInfo())
                                     .With(func => _executionStrategies.IgnoreException<AppException, GetUserInfoResponse>(func, (GetUserInfoResponse)null))
                                     .Build();
                if (user != null)
                {
                    _gameSession.SetUser(user);
                }
            }
        }

        public async Task<OperationResult<OutOfCoinsResult>> ExecuteOutOfCoins(IViewContext viewContext, CancellationToken cancellationToken)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                var outOfCoinsPopup = CreateOutOfCoinsPopup();

                // Accept does nothing here; the player's choice reaches the caller through
                // BuycoinsCommand closing the contract with GoToStore.
                outOfCoinsPopup.OnAccept = () => { };

                var showResult = await viewContext.Show(outOfCoinsPopup, cancellationToken);
                outOfCoinsPopup.Dispose();
                return showResult;
            }

            return new OperationResult<OutOfCoinsResult>();
        }

        /// <summary>
        /// The caller creates the content so that it can also call Prepare on it. Accept does
        /// nothing, and only the lobby button closes the contract with a result.
        /// </summary>
        private Popup<OutOfCoinsFirstTimeResult> CreateFirstOutOfCoinsPopup(OutOfCoinsFirstTime content)
        {
            var contract = new PopupContract<OutOfCoinsFirstTimeResult>(content);
            contract.OnAccept = () => { };

            content.LobbyCommand = () =>
            {
                contract.DoClose(OutOfCoinsFirstTimeResult.GoToLobby);
            };

            return contract;
        }

        /// <summary>
        /// Unlike the first-time popup, this method creates its own content; the buy-coins button
        /// closes the popup with GoToStore.
        /// </summary>
        private Popup<OutOfCoinsResult> CreateNotEnoughCoinsPopup()
        {
            var content = _uiFactory.CreateAndInitialize<NotEnoughCoins>();
            var contract = new PopupContract<OutOfCoinsResult>(content);
            contract.OnAccept = () => { };

            content.BuycoinsCommand = () =>
            {
                contract.DoClose(OutOfCoinsResult.GoToStore);
            };

            return contract;
        }

        /// <summary>
        /// Same wiring as CreateNotEnoughCoinsPopup, but built around the OutOfCoins content.
        /// </summary>
        private Popup<OutOfCoinsResult> CreateOutOfCoinsPopup()
        {
            var content = _uiFactory.CreateAndInitialize<OutOfCoins>();
            var contract = new PopupContract<OutOfCoinsResult>(content);
            contract.OnAccept = () => { };

            content.BuycoinsCommand = () =>
            {
                contract.DoClose(OutOfCoinsResult.GoToStore);
            };

            return contract;
        }
    }
}
