/*
 * Whenever the info panel is updated, a positive RespinCount in StartGameResponse replaces the
 * usual bet information with "RESPIN RESTORED!". This matches the text BuildRespinIconAnimation
 * shows for a restored respin, which WildWildWinsRegularSpinAnimationComponent queues on the same
 * condition.
 */
using SOLMETOR.Areas.Machine.Components;
using Evtero;
using SF.Common;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1024
{
    class WildWildWinsBottomPanelComponent : ClassicBottomPanelComponent
    {
        #region Constructors
        public WildWildWinsBottomPanelComponent(Game game, MachinesEventAggregator eventAggregator, BetManager betManager, AppSettings appSettings, GameSession gameSession, GamerSettings gamerSettings, AppEventAggregator appEventAggregator, BRITEVEX.Shared.SessionEventAggregator sessionEventAggregator, Navigator navigator, NavigationStack navigationStack)
            : base(game, eventAggregator, betManager, appSettings, gameSession, gamerSettings, appEventAggregator, sessionEventAggregator, navigator, navigationStack)
        {
        }
        #endregion
        #region Overrides of ClassicBottomPanelComponent

        protected override void UpdateInfoPanel()
        {
            if ( StartGameResponse.RespinCount > 0)
                _infoPanel.Show("RESPIN RESTORED!");
            else base.UpdateInfoPanel();
        }

        #endregion
    }
}
