/*
 * Sets the win amount shown when a spin stops. For a response with respins, it shows only the sum
 * of the win line amounts, which is one respin's share, instead of the response's total win
 * amount. The respin animation then raises the shown value through SetResumedWinAmount. For a
 * response without respins, it shows the response's WinAmount.
 */
using SOLMETOR.Areas.Machine.Components;
using Evtero;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using ReelsEngine.BaseGame.ReelNetAPI;
using SF.Common;
using System.Linq;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1053
{
    internal class WildWildRespinBottomPanelComponent : ClassicBottomPanelComponent
    {
        public WildWildRespinBottomPanelComponent(Game game, MachinesEventAggregator eventAggregator,
                                                  BetManager betManager, AppSettings appSettings,
                                                  GameSession gameSession, GamerSettings gamerSettings,
                                                  AppEventAggregator appEventAggregator,
                                                  SessionEventAggregator sessionEventAggregator,
                                                  Navigator navigator, NavigationStack navigationStack)
            : base(
                   game, eventAggregator, betManager, appSettings, gameSession, gamerSettings,
                   appEventAggregator, sessionEventAggregator, navigator, navigationStack)
        {
        }

        protected override void StopOnParamedEntered(SpinResponseEx current, SpinResponseEx previous)
        {
            if (current.RespinCount > 0)
            {
                // Example: lines of 10 and 5 show 15 here, and after the first respin the builder
                // reports 30.
                var winAmount = current.WinLines.Sum(winLine => winLine.WinAmount);
                SetWinAmount(winAmount, isStopped: true, win: true);
            }
            else
            {
                SetWinAmount(current.WinAmount, isStopped: true, win: true);
            }
        }
    }
}
