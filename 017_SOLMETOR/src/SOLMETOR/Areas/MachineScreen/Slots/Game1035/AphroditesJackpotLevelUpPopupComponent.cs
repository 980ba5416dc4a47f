/*
 * Extends the level-up popup so that, when the session's experience has reached the next level's
 * threshold, it fetches the game's progressive jackpots from the lobby API before the base
 * level-up handling runs. A fetched result with a nonzero gameId is written into the spin response
 * and published on NewJackpotValueSubject, which the jackpot component subscribes to. A failed
 * fetch is logged and returns a fresh GameJackpots, and base handling still proceeds afterwards.
 */
using System;
using Evtero;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Machines.Networking.Model;
using System.Linq;
using Newtonsoft.Json;
using VDS.Areas.MachineScreen;
using System.Reactive.Subjects;
using BRITEVEX.Shared.RegistrationReminders;
using RemoteResources;
using BRITEVEX.Shared.PersonalOffers.Service;
using BRITEVEX.Machines;
using BRITEVEX.Shared.Machines;
using BRITEVEX.Shared.TotalRewardsSocial;
using VDS.Areas.MachineScreen.Slots;
using System.Threading.Tasks;
using TaskFactory = System.Threading.Tasks.TaskFactory;
using TaskScheduler = System.Threading.Tasks.TaskScheduler;
using SF.Common.Controllers;
using SF.Common.Utils;
using SOLMETOR.Areas.Machine.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1035
{
    internal class AphroditesJackpotLevelUpPopupComponent : LevelUpPopupComponent
    {
        private readonly MachinesEventAggregator _machinesEventAggregator;
        private readonly GameSession _gameSession;
        private readonly LobbyApi _lobbyApi;

        /// <summary>
        /// All dependencies go to the base component; only the machines event aggregator, the
        /// session and the lobby API are kept for the jackpot refresh.
        /// </summary>
        public AphroditesJackpotLevelUpPopupComponent(
            SessionEventAggregator eventAggregator,
            MachinesEventAggregator machinesEventAggregator,
            RenvatraAnalytics renvatraAnalytics,
            ControllerFactory controllerContext,
            IOverlayFactory loadingOverlayFactory,
            GameSession gameSession,
            LoyaltyService loyaltyService,
            LobbyApi lobbyApi,
            ExecutionStrategies executionStrategies,
            TrsService trsService,
            RegistrationReminderService registrationReminderService,
            UIFactory uiFactory,
            IRemoteResourceManager<int, RemoteResource> remoteResourceManager,
            CommandFactory commandFactory,
            MachineTable machineTable,
            PersonalOffersService personalOffersService,
            SOLMETOR.LobbyScreen.TooltipNotificationController tooltipNotificationController,
            SOLMETOR.Areas.TopPanel.FeatureWidget.FeatureWidget featureWidget,
            BRITEVEX.Shared.Analytics.FbEvent.IFbEventLogger fbEventLogger,
            PaymentSystem paymentSystem,
            GamerSettings gamerSettings,
            BRITEVEX.Shared.API.Bonus.BonusApi bonusApi)
            : base(eventAggregator, machinesEventAggregator, renvatraAnalytics, controllerContext, loadingOverlayFactory,
                gameSession, loyaltyService, lobbyApi, executionStrategies, trsService, registrationReminderService, uiFactory,
                remoteResourceManager, commandFactory, machineTable, personalOffersService, tooltipNotificationController, featureWidget, fbEventLogger, paymentSystem, gamerSettings, bonusApi)
        {
            _machinesEventAggregator = machinesEventAggregator;
            _gameSession = gameSession;
            _lobbyApi = lobbyApi;
        }

        /// <summary>
        /// Async void: the caller returns at the first await, and base.OnlevelUpEntered runs only
        /// after the fetch finishes, so new jackpot values are published before the base handling.
        /// Below the threshold there is no await, and base runs at once.
        /// </summary>
        protected override async void OnlevelUpEntered(SpinResponseEx current)
        {
            if (_gameSession.Experience >= _gameSession.UserInfo.next_level_experience)
            {
                //update progressive jackpot data
                var jackpotInfo = await GetProgressivesTask(GameId);

                // A gameId of 0 is treated as no data, and nothing is overwritten or published
                // then.
                if (jackpotInfo.gameId != 0)
                {
                    // Puts the fetched jackpots into the same response object that is published,
                    // so subscribers receive the updated values with it.
                    current.ProgressiveJackpots = jackpotInfo.jackpots.ToArray();
                    _machinesEventAggregator.NewJackpotValueSubject.OnNext(current);
                }
            }

            base.OnlevelUpEntered(current);
        }


        /// <summary>
        /// Any exception from the lobby call is logged as a warning and turned into a new
        /// GameJackpots instance, so it does not propagate into the async void caller.
        /// </summary>
        private async Task<GameJackpots> GetProgressivesTask(int gameId)
        {
            try
            {
                Log.Debug("Get progressive saves of games");
                var result = await _lobbyApi.GetGameProgressiveJackpot(gameId);
                return result;
            }
            catch (Exception exc)
            {
                Log.Warn("Failed to get progressive saves of games", exc);
                return new GameJackpots();
            }
        }
    }

}
