/*
 * Extends the choose-jackpot component with two values a bonus game can read and write, a way to
 * zero one jackpot's prize, and a public entry point to the jackpot win popup.
 */
using Evtero;
using SF.Common;
using SF.Common.Screen;
using BRITEVEX.Machines;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using ShareSettings = BRITEVEX.Shared.Settings.ShareSettings;

namespace VDS.Areas.MachineScreen.Components.Jackpots
{
    public class BonusJackpotComponent : ChooseJackpotComponent
    {
        /// <summary>
        /// Plain settable values with no logic here; the Rockabilly Bucks subclass sets JackpotType
        /// to 2 on initialize, and its end-bonus command checks JackpotWon.
        /// </summary>
        public int JackpotType { get; set; }
        public bool JackpotWon { get; set; }

        public BonusJackpotComponent(GameSession gameSession, BetManager betManager, IGameContentProvider gameContentProvider, ScreenSettings screenSettings, Navigator navigator, NavigationStack navigationStack, Game game, AppEventAggregator appEventAggregator, ShareSettings shareSettings, MachinesEventAggregator machinesEventAggregator) 
            : base(gameSession, betManager, gameContentProvider, screenSettings, navigator, navigationStack, game, appEventAggregator, shareSettings, machinesEventAggregator)
        {
        }

        public virtual void ResetJackpot(int jackpotId)
        {
            // Mutates the stored info object in place and then hands that same object to
            // UpdateJackpotInfo, so the prize is already zero when the update sees it.
            var jackpotObject = JackpotObjects[jackpotId];
            jackpotObject.JackpotInfo.prize = 0;
            jackpotObject.UpdateJackpotInfo(jackpotObject.JackpotInfo, true);
        }

        public virtual System.Threading.Tasks.Task ShowJackpotWinPopupFromBonus(int jackpotNumber, double jackpotPrize)
        {
            // Only forwards to ShowJackpotWinPopup, giving bonus-game code a public way to show
            // the win popup for a jackpot number and prize.
            return ShowJackpotWinPopup(jackpotNumber, jackpotPrize);
        }
    }
}
