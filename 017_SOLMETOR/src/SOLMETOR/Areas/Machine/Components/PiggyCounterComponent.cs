/*
 * Counts completed spins for the piggy bank feature. On the fifth spin of a session it shows the
 * piggy introduction popup and then the buy-piggy flow. The feature is active only when the
 * session has both the jackpot-generator and piggy-bonus features and the user is level 7 or
 * higher. On each spin response, HandleEvent publishes the incremented session and machine counts,
 * runs the one-time popup sequence, records on the server that the popup was shown, and only then
 * stores the new counts. If StopToken is cancelled around an await, the handler returns before the
 * counts are saved.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using SOLMETOR.Controllers.Piggy;
using SOLMETOR.LobbyScreen;
using Evtero;
using Evtero.Ext;
using Evtero.Scene;
using SF.Common.Controllers.Infra;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.API.Model.PiggyBank;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.PiggyBank.Service;
using BRITEVEX.Shared.Settings;

namespace SOLMETOR.Areas.Machine.Components
{
    internal class PiggyCounterComponent : SlotComponentBase, IEventHandler
    {
        private readonly GameSession _gameSession;
        private readonly SessionEventAggregator _sessionEventAggregator;
        private readonly ControllerFactory _controllerFactory;
        private readonly InvisibleOverlayFactory _loadingOverlayFactory;
        private readonly UserSettingsProvider _userSettingsProvider;
        private readonly PiggyBankServiceApiWrapper _api;
        private readonly PiggyTopPanelController _piggyTopPanelController;

        /// <summary>
        /// Spins counted on this component, kept separately from the session total held on
        /// GameSession.
        /// </summary>
        public int MachineSpins { get; set; }
        /// <summary>
        /// Session spin number at which the introduction popup appears; it is compared for
        /// equality, so the popup can only fire on that exact spin.
        /// </summary>
        private int SpinsCountToShowIntroduction = 5;
        private bool _isPiggyOn;

        public PiggyCounterComponent(GameSession gameSession, SessionEventAggregator sessionEventAggregator, ControllerFactory controllerFactory, InvisibleOverlayFactory loadingOverlayFactory, UserSettingsProvider userSettingsProvider, PiggyBankServiceApiWrapper api, PiggyTopPanelController piggyTopPanelController)
        {
            _gameSession = gameSession;
            _sessionEventAggregator = sessionEventAggregator;
            _controllerFactory = controllerFactory;
            _loadingOverlayFactory = loadingOverlayFactory;
            _userSettingsProvider = userSettingsProvider;
            _api = api;
            _piggyTopPanelController = piggyTopPanelController;
        }

        protected override void OnStart()
        {
            base.OnStart();
            _isPiggyOn = _gameSession.Features.Contains(GameFeature.JackpotGenerator) && _gameSession.Features.Contains(GameFeature.PiggyBonus);
        }

        public async Task HandleEvent(SpinResponseEx current, SpinResponseEx previous)
        {
            // Recomputed on every spin instead of relying on the value set in OnStart, so a change
            // to the session's features after start is picked up.
            _isPiggyOn = _gameSession.Features.Contains(GameFeature.JackpotGenerator) && _gameSession.Features.Contains(GameFeature.PiggyBonus);

            if (_isPiggyOn && _gameSession.UserInfo.level >= 7)
            {
                // Counts are incremented into locals and published first, while the fields are
                // written only at the end, after the popup flow, so a cancelled handler leaves
                // them unchanged.
                var machinesSpins = MachineSpins + 1;
                var sessionSpins = _gameSession.SessionSpins + 1;

                _sessionEventAggregator.CompleteSpinsCount.OnNext(Tuple.Create(sessionSpins, machinesSpins));

                // Example: with SessionSpins at 4 the local becomes 5 and matches, so the flow
                // runs if the popup has not been shown yet.
                if (!_gameSession.IsPiggyBankPopupShown && sessionSpins == SpinsCountToShowIntroduction)
                {
                    await ShowIntroductionPoppup(_gameSession.PiggyBankBalance);
                    if (StopToken.IsCancellationRequested)
                    {
                        return;
                    }
                    _gameSession.IsPiggyBankPopupShown = true;

                    await _api.MarkPiggyBankPopupShown(ViewContext, StopToken);
                    await ShowBreakPiggy();
                }
                if (StopToken.IsCancellationRequested)
                {
                    return;
                }
                _gameSession.SessionSpins = sessionSpins;
                MachineSpins = machinesSpins;
            }
        }

        private async Task ShowBreakPiggy()
        {
            if (StopToken.IsCancellationRequested)
            {
                return;
            }
            await _piggyTopPanelController.ProcessBuyPiggyBank(false, BRITEVEX.Shared.Payments.Model.TransactionSourceType.SpinCountTrigger, true);
        }

        private Task ShowIntroductionPoppup(double piggyBankBalance)
        {
            return this.CreateAndAddController<PiggyIntroductionController, Unit>(_controllerFactory, _loadingOverlayFactory, c =>
            {
                c.PiggyCoinsText = piggyBankBalance.ToCommaSeparatedString();
            });
        }
    }
}
