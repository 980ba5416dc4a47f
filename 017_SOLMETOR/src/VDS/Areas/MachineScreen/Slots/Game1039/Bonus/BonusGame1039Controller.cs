/*
 * Bonus controller for game 1039 that reuses the Disco Daze bonus controller and only swaps in its
 * own wheel UI.
 */
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using VDS.Areas.MachineScreen.Slots.Game1040.Bonus;

namespace VDS.Areas.MachineScreen.Slots.Game1039.Bonus
{
    class BonusGame1039Controller : BonusGameDiscoDazeController
    {
        public BonusGame1039Controller(CommandFactory commandFactory, RootEventAggregator rootEventAggregator,
            RockabillyBucksJackpotComponent jackpotComponent, IGameContentProvider gameContentProvider, SF.Common.Screen.ScreenSettings screenSettings, MachinesEventAggregator eventAggregator, SOLMETOR.Slots.Core.BonusGameExecutableApi api, BetManager betManager, GamerSettings gamerSettings, GameSession gameSession)
            : base(commandFactory, rootEventAggregator, jackpotComponent, gameContentProvider, screenSettings, eventAggregator, api,
                betManager, gamerSettings, gameSession)
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Runs after base initialization and overwrites BonusUi with a 1039 wheel built on the
            // same root scene object and sounds logic. The wheel uses the 22 as its sector count
            // for modular sector arithmetic, and its Initialize call must come before the wheel is
            // started.
            BonusUi = new BonusGame1039Ui(RootSceneObject, SoundsLogic, 22);
            BonusUi.Initialize();
        }
    }
}
