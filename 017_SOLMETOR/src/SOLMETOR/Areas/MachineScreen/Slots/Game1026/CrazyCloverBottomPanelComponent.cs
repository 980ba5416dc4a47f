/*
 * Chooses the bottom info panel text: a respin message while respins remain, otherwise the bet
 * summary with line count and amount.
 */
using SOLMETOR.Areas.Machine.Components;
using SF.Common;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using Evtero;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026
{
    class CrazyCloverBottomPanelComponent : ClassicBottomPanelComponent
    {
        public CrazyCloverBottomPanelComponent(
            Evtero.Game game,
            MachinesEventAggregator eventAggregator,
            BetManager betManager,
            AppSettings appSettings, GameSession gameSession,
            GamerSettings gamerSettings,
            AppEventAggregator appEventAggregator,
            SessionEventAggregator sessionEventAggregator,
            Navigator navigator,
            NavigationStack navigationStack)
            : base(game, eventAggregator, betManager, appSettings, gameSession, gamerSettings, appEventAggregator, sessionEventAggregator, navigator, navigationStack)
        {
        }

        protected override void UpdateInfoPanel()
        {
            // Reads RespinCount from the current spin response, falling back to the start-game
            // response only when there is no current response. Any count above 0 shows the
            // restored message.
            if ((_currentResponse?.RespinCount ?? ((SpinResponseEx)StartGameResponse).RespinCount) > 0)
            {
                _infoPanel.Show("RESPIN RESTORED!");
            }
            else
            {
                // Plural suffix, added only when more than one line is played.
                var s = (_betManager.CurrentLines > 1) ? "S" : "";
                // The shown amount is two thirds of the current bet; for example, 300 gives 200.
                double win = _betManager.CurrentBet.Value * 2d / 3d;
                _infoPanel.Show(string.Format(BetInfoFormat, _betManager.CurrentLines, win.ToShortenedString(6, "#,0"), s));
            }
        }
    }
}
