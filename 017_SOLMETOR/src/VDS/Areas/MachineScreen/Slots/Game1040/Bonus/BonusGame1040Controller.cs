/*
 * A game-specific bonus controller with no behaviour of its own. Its constructor passes every
 * injected dependency, unchanged and in the same order, to the base bonus controller, so all bonus
 * logic comes from that base class.
 */
using SOLMETOR.Slots.Core;
using SF.Common.Screen;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;

namespace VDS.Areas.MachineScreen.Slots.Game1040.Bonus
{
    class BonusGame1040Controller : BonusGameDiscoDazeController
    {
        /// <summary>
        /// Each parameter goes straight to the base constructor, so adding or reordering one here
        /// has to be matched in the base call below.
        /// </summary>
        public BonusGame1040Controller(
            CommandFactory commandFactory,
            RootEventAggregator rootEventAggregator,
            DiscoDazeJackpotComponent jackpotComponent,
            IGameContentProvider gameContentProvider,
            ScreenSettings screenSettings,
            MachinesEventAggregator eventAggregator,
            BonusGameExecutableApi api,
            BetManager betManager,
            GamerSettings gamerSettings,
            GameSession gameSession)
            : base(commandFactory, rootEventAggregator, jackpotComponent, gameContentProvider, screenSettings, eventAggregator, api, betManager, gamerSettings, gameSession)
        {
        }
    }
}
