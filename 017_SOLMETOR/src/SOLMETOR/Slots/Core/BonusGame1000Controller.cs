/*
 * Runs one wheel bonus round. It asks the server to start the bonus and fills the wheel from the
 * returned icons. It subscribes a spin handler that sends a Choose request and stops the wheel
 * with its response, then waits for the UI to finish showing the round. After Show returns, the
 * stored total win is added to the session balance and passed to Complete. OnInitialize must run
 * before OnStart, because InitWheel relies on the scenes that the UI's Initialize loads.
 */
using System;
using SF.Common.Controllers.Infra;
using SF.Common.Utils;
using Evtero;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common.Model;

namespace SOLMETOR.Slots.Core
{
    public class BonusGame1000Controller : BonusGameControllerBase
    {
        private readonly BonusGameExecutableApi _api;
        private readonly BonusGameUI _ui;
        private readonly GameSession _gameSession;
        /// <summary>
        /// Comes from the Start response and is sent with every Choose request.
        /// </summary>
        private long _bonusUniqueId;
        /// <summary>
        /// Holds the total win from the last Choose response; it stays 0 if none arrived before
        /// Show returned.
        /// </summary>
        private double _totalWin;
        /// <summary>
        /// Set when a spin request begins and not cleared in this class, so after that the space
        /// key no longer clicks spin.
        /// </summary>
        private bool _onSpin;

        public BonusGame1000Controller(CommandFactory commandFactory, BonusGameExecutableApi api, BonusGameUI ui, GameSession gameSession, RootEventAggregator rootEventAggregator)
            : base(commandFactory, rootEventAggregator)
        {
            _api = api;
            _ui = ui;
            _gameSession = gameSession;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _ui.GameId = GameId;
            _ui.Initialize();
        }

        protected override async void OnStart()
        {
            base.OnStart();

            // Never assigned, so Choose is sent with null additional info.
            var addInfo = default(string);
            Action requestAndHandleStartGame = async () => 
            {
                _onSpin = true;

                var task = _api.Choose(GameId, _bonusUniqueId, IsRestored, 0, addInfo, ViewContext, StopToken);
                var res = await task;
                // When HandleException returns true, the response is ignored and the wheel is not
                // stopped.
                var isSkipErrorHandling = await HandleException(res);

                if (!isSkipErrorHandling)
                {
                    var userChoice = res.userSelection;
                    _totalWin = res.totalWin;
                    _ui.Stop(userChoice, res);
                }
            };

            var result = await _api.Start(GameId, IsRestored, 0, ViewContext, StopToken);
            var isSkipErrorHandling = await HandleException(result);

            if (!isSkipErrorHandling)
            {
                _ui.InitWheel(result.icons);
                _bonusUniqueId = result.bonusUniqueId;

                // The handler is attached only after a successful Start has stored the bonus id,
                // so every Choose carries that id.
                _ui.OnSpin += requestAndHandleStartGame;

                await _ui.Show(Canvas, result.icons);
                // Runs only after Show completes, which includes a skipped or cancelled win popup.
                _gameSession.Balance += _totalWin;
                Complete(_totalWin);
            }
        }

        protected override void OnSpaceKeyDown()
        {
            if (!_onSpin)
                _ui?.ClickSpin();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnDispose()
        {
            _ui.Dispose();
            base.OnDispose();
        }
    }
}
