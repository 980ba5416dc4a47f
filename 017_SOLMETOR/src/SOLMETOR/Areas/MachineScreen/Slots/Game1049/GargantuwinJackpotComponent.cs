/*
 * Reuses the Aphrodites jackpot behaviour and changes only the sharing message sent after a
 * jackpot win. The constructor keeps its own reference to the game session because the message
 * reads the player name from it.
 */
using SOLMETOR.Areas.MachineScreen.Slots.Game1035;
using SOLMETOR.Areas.MachineScreen.UnlockGame;
using SF.Common;
using SF.Common.Screen;
using BRITEVEX.Machines;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Gifts.Model.Sharings;
namespace SOLMETOR.Areas.MachineScreen.Slots.Game1049
{
    class GargantuwinJackpotComponent : AphroditesJackpotJackpotComponent
    {
        private readonly GameSession _gameSession;
        public GargantuwinJackpotComponent(GameSession gameSession, BetManager betManager, IGameContentProvider gameContentProvider, ScreenSettings screenSettings, Navigator navigator, NavigationStack navigationStack, Evtero.Game game, AppEventAggregator appEventAggregator, ShareSettings shareSettings, MachinesEventAggregator machinesEventAggregator) : base(gameSession, betManager, gameContentProvider, screenSettings, navigator, navigationStack, game, appEventAggregator, shareSettings, machinesEventAggregator)
        {
            _gameSession = gameSession;

        }

        /// <summary>
        /// Builds a jackpot sharing record from the prize, the game id, a fixed title and a text
        /// naming the player. It wraps the record in a gift-sharing event and dispatches it as a
        /// bubbling event.
        /// </summary>
        protected override void JackpotSharingEvent(double jackpotPrize)
        {
            var title = "Now that's a GARGANTU-WIN!";
            var info = string.Format("{0} just won the Jackpot! Now it’s your time to go WILD!", _gameSession.PlayerName);
            DispatchBubblingEvent(new BubblingEvent(new BRITEVEX.Machines.Controllers.Events.GiftSharingEvent(new JackpotSharing(jackpotPrize, GameId, info, title))));
        }
    }


}
