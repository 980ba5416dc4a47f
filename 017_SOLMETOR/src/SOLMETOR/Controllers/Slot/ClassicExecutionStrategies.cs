/*
 * Wraps server calls so that two specific API error codes are handled in place instead of
 * propagating. Each wrapper awaits the given function and returns its result. On an
 * ApiResponseException with the matching code, it shows UI, updates session state and returns the
 * caller's default value; any other code is rethrown unchanged. ShowErrorOnOpenMachineLocked shows
 * a GameOverdue popup with the game's UnlockedAsRegularFromLevel values and then requests a
 * games-info update. HandleErrorOnRunOutOfCoins refreshes the user and the bet, offers the payment
 * page and reloads the machine.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SOLMETOR.Areas.MachineScreen.Balance;
using SOLMETOR.Areas.PaymentPage;
using SOLMETOR.Areas.RateUs;
using Core;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using Core.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.UI.Popups.OutOfCoins;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.EventStreaming;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using UI.Common;
using Evtero;
using Evtero.Ext;

namespace SOLMETOR.Controllers.Slot
{
    public class ClassicExecutionStrategies
    {
        private readonly UIFactory _uiFactory;
        private readonly GameSession _gameSession;
        private readonly BetCalculator _betCalculator;
        private readonly SessionEventAggregator _eventAggregator;
        private readonly ShowOutOfCoinsPopupsCommand _showOutOfCoinsPopupsCommand;
        private readonly RenvatraAnalytics _analytics;
        private readonly CommandFactory _commandFactory;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly LobbyApi _lobbyApi;
        
        public ClassicExecutionStrategies(UIFactory uiFactory, GameSession gameSession,
            
            SessionEventAggregator eventAggregator, CommandFactory commandFactory,
            RenvatraAnalytics analytics, ExecutionStrategies executionStrategies, LobbyApi lobbyApi, BetCalculator betCalculator)
        {
            _uiFactory = uiFactory;
            _gameSession = gameSession;
            _eventAggregator = eventAggregator;
            _commandFactory = commandFactory;
            _analytics = analytics;
            _executionStrategies = executionStrategies;
            _lobbyApi = lobbyApi;
            _betCalculator = betCalculator;
            _showOutOfCoinsPopupsCommand = commandFactory.Get<ShowOutOfCoinsPopupsCommand>();
        }

        /// <summary>
        /// The caller gets defVal whenever error -3330001 is handled, including when the token is
        /// cancelled at any of the three checks. The games-info update is sent only after the popup
        /// has been shown.
        /// </summary>
        public async Task<T> ShowErrorOnOpenMachineLocked<T>(Func<Task<T>> funcOfTask, IViewContext viewContext,
            int gameId,
            T defVal, CancellationToken token)
        {
            try
            {
                return await funcOfTask();
            }
            catch (ApiResponseException e)
            {
                // The lookup runs before the error code is checked, so it happens for every
                // ApiResponseException, including ones that are rethrown.
                GameModel game = _gameSession.Games.GetById(gameId);
                // A bare throw rethrows other error codes with their original stack trace.
                if (e.ErrorCode != -3330001)
                {
                    throw;
                }
                if (token.IsCancellationRequested)
                {
                    return defVal;
                }

                

                using (PopupContract<Unit> popup =
                    await TaskUtils.Run(() =>
                    {
                        if (token.IsCancellationRequested)
                        {
                            return null;
                        }
                    
                        var uiControl =
                            _uiFactory.CreateAndInitialize<GameOverdue>();
                        uiControl.InitPopup();
                        uiControl.DataModel.Level = game.UnlockedAsRegularFromLevel.ToCommaSeparatedString();
                        uiControl.CenterContent();
                        PopupContract<Unit> contract = new PopupContract<Unit>(uiControl);
                        // Back closes the contract with Unit. The lambda captures contract, which
                        // is assigned on the line before, so it is set by the time the lambda can
                        // run.
                        uiControl.BackCommand = () => contract.DoClose(Unit.Nothing);

                        return contract;
                    }))
                {
                    if (token.IsCancellationRequested)
                    {
                        return defVal;
                    }

                    await viewContext.ShowModal(popup, token);
                }
                // Pushed only after ShowModal completes, so the update request follows the popup
                // being shown and closed.
                _eventAggregator.UpdateGamesInfo.OnNext(Unit.Nothing);
                return defVal;
            }
        }

        /// <summary>
        /// Handles error code -200 from funcOfTask. Once the first cancellation check passes,
        /// reloadMachine runs whatever the user chose in the popup, and defVal is returned. The
        /// controller argument is used only as the owner passed to the payment command.
        /// </summary>
        public async Task<T> HandleErrorOnRunOutOfCoins<T>(Func<Task<T>> funcOfTask,
            IViewContext viewContext, Action reloadMachine, ControllerBase controller, T defVal,
            CancellationToken token) {
            try
            {
                return await funcOfTask();
            }
            catch (ApiResponseException e)
            {
                if (e.ErrorCode != -200)
                {
                    throw;
                }

                if (token.IsCancellationRequested)
                {
                    return defVal;
                }
                

                // The user-info fetch is wrapped first in a retry strategy that takes viewContext
                // and the token, then in an IgnoreException wrapper for AppException with a null
                // argument. Build assembles the chain into one awaitable call.
                GetUserInfoResponse getUserInfoResponse = await Exec.AsyncBlock(() => _lobbyApi.GetUserInfo())
                    .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, viewContext, null, token))
                    .With(func => {return _executionStrategies.IgnoreException<AppException, GetUserInfoResponse>(func, null);})
                    .Build();

                // The session is updated from the fresh response before its Balance is read, so
                // the total bet is adjusted against the refreshed session.
                _gameSession.SetUser(getUserInfoResponse);
                
                _betCalculator.AdjustTotalBetTo(_gameSession.Balance);


                // The payment page opens only when this popup completes with Ok. Any other
                // outcome, including a popup that did not complete, goes straight to reloading.
                var notEnoughCoinsResult = await _showOutOfCoinsPopupsCommand.ExecuteNotEnoughCoins(viewContext, token);

                if (notEnoughCoinsResult.IsCompleted && notEnoughCoinsResult.Result == OutOfCoinsResult.Ok)
                {
                    // The event is passed as a factory lambda, so it is built only when LogEvent
                    // invokes it.
                    _analytics.LogEvent(() =>
                    {
                        return new UserBuyActionEvent(
                            BuyActionSource.OutOfCoinsPopup,
                            ApplicationState.Game);
                    });

                    // Awaited, so reloadMachine runs only after the payment command's task
                    // finishes.
                    await _commandFactory.Get<OpenPaymentPageCommand>().Execute(controller, TransactionSourceType.Game,
                        token, ApplicationState.Game);
                }

                reloadMachine();

                return defVal;
            }
        }
    }
}
