/*
 * Builds the component set for this slot by reusing the WinterWins set, swapping its sound model
 * component for a reel sound model and adding a local jackpot component. The jackpot component
 * differs from its base only in skipping the jackpot welcome popup once the current game id is
 * recorded in the session's entered-games collection.
 */
using System.Threading.Tasks;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1017;
using VDS.Areas.MachineScreen.Components.Jackpots;
using Evtero;
using SF.Common;
using SF.Common.Screen;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1029
{
    class HorseshoeComponents : WinterWinsSlotComponents
    {
        public HorseshoeComponents(ComponentFactory controllerContext) : base(controllerContext)
        {
        }

        protected override void Configure()
        {
            base.Configure();
            // Runs after base.Configure so the removal and both appends act on the inherited
            // component set.
            Remove<WinterWinsSoundModelComponent>();
            Append<ReelSoundModelComponent>();
            Append<HorseshoeJackpotComponent>();
        }
    }

   internal class HorseshoeJackpotComponent : ClassicLocalJackpotComponent
    {
        private readonly GameSession _gameSession;

        public HorseshoeJackpotComponent(GameSession gameSession, 
            BetManager betManager, 
            IGameContentProvider gameContentProvider, 
            ScreenSettings screenSettings, 
            Navigator navigator, 
            NavigationStack navigationStack, 
            Game game, 
            AppEventAggregator appEventAggregator, 
            ShareSettings shareSettings, 
            MachinesEventAggregator machinesEventAggregator) : base(gameSession, betManager, gameContentProvider, screenSettings, navigator, navigationStack, game, appEventAggregator, shareSettings, machinesEventAggregator)
        {
            _gameSession = gameSession;
        }
        /// <summary>
        /// Shows the base welcome popup only while GamesWasEntered lacks this game id; once the id
        /// is recorded, the method completes without showing anything.
        /// </summary>
        protected override async Task ShowJackpotWelcomePopup()
        {
            if (!_gameSession.GamesWasEntered.Contains(GameId))
            {
                await base.ShowJackpotWelcomePopup();
            }
        }
    }
}
