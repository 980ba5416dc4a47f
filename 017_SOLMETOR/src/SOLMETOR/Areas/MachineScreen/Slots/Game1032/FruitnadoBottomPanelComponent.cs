/*
 * Controls the game's bottom panel: it shows an upper-cased welcome text on init, and
 * UpdateInfoPanel does nothing, so that text is not replaced through it. The win amount is kept
 * across a free-spin series, cleared only outside free spins or at a series start. When a spin
 * stops mid-series, the panel shows the accumulated free-spin amount instead of that spin's win.
 */
using Evtero;

using ReelsEngine.BaseGame.ReelNetAPI;

using SF.Common;

using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;

using SOLMETOR.Areas.Machine.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
    public class FruitnadoBottomPanelComponent : ClassicBottomPanelComponent
    {
        private const string WelcomeInfo = "All pays shown with a minimum wager per symbol! Good Luck!";

        public FruitnadoBottomPanelComponent(
            Game game, MachinesEventAggregator eventAggregator, BetManager betManager, AppSettings appSettings,
            GameSession gameSession, GamerSettings gamerSettings, AppEventAggregator appEventAggregator,
            SessionEventAggregator sessionEventAggregator, Navigator navigator, NavigationStack navigationStack)
            : base(game, eventAggregator, betManager, appSettings, gameSession, gamerSettings, appEventAggregator, sessionEventAggregator, navigator, navigationStack)
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _infoPanel.Show(WelcomeInfo.ToUpperInvariant());
        }

        protected override void UpdateInfoPanel()
        {
            // do not change info at start 
        }

        protected override void ClearWinAmount()
        {
            // During free spins with no response stored yet, the amount is kept.
            if (GameEnvironment.SlotState.IsFreespins && _currentResponse == null)
            {
                return;
            }

            // Clears only with no response, a response without free spins, or one that begins a
            // free-spin series, so amounts carry over within a series.
            if (_currentResponse == null || _currentResponse.FreeSpins.Count == 0 || _currentResponse.FreeSpins.IsBegin)
            {
                base.ClearWinAmount();
            }
        }

        protected override void StopOnParamedEntered(SpinResponseEx current, SpinResponseEx previous)
        {
            // Mid-series the accumulated FreeSpinsAmount is shown; plain spins and a series start
            // show this spin's WinAmount. The start check reads the stored _currentResponse, not
            // current.
            if (current.TotalFreeSpins > 0 && !_currentResponse.FreeSpins.IsBegin)
            {
                SetWinAmount(current.FreeSpinsAmount, true, false);
            }
            else
            {
                SetWinAmount(current.WinAmount, true);
            }
        }
    }
}
