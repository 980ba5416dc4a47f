/*
 * Shows the bet line in the bottom info panel with the per-line bet scaled by an ante multiplier.
 * The multiplier comes from the records in the enabledReelGroupFeature entry of the start
 * response's VDS features. The no-win spin animation component does the same lookup for its own
 * message.
 */
using SOLMETOR.Areas.Machine.Components;
using Evtero;
using Newtonsoft.Json;
using SF.Common;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1036
{
    class RubyGoldBottomPanelComponent : ClassicBottomPanelComponent
    {
        public RubyGoldBottomPanelComponent(Game game, MachinesEventAggregator eventAggregator, BetManager betManager, AppSettings appSettings, GameSession gameSession, GamerSettings gamerSettings, AppEventAggregator appEventAggregator, SessionEventAggregator sessionEventAggregator, Navigator navigator, NavigationStack navigationStack) : base(game, eventAggregator, betManager, appSettings, gameSession, gamerSettings, appEventAggregator, sessionEventAggregator, navigator, navigationStack)
        {
        }

        /// <summary>
        /// The cast to SpinResponseEx is explicit, so any other StartGameResponse type throws
        /// InvalidCastException here.
        /// </summary>
        protected override void UpdateInfoPanel()
        {
            var vdsParams = ((SpinResponseEx)StartGameResponse).VdsFeatures;
            // The multiplier stays 1 when there are no VDS features or when no record's threshold
            // is reached.
            double anteMult = 1;
            if (vdsParams != null)
            {
                RubyGoldVdsParamsDto parsedParams = JsonConvert.DeserializeObject<RubyGoldVdsParamsDto>(vdsParams["enabledReelGroupFeature"].ToString());
                // The last record in array order whose threshold is met sets the multiplier. For
                // example, records (100, ×1.5) and (500, ×2) at TotalBet 300 give 1.5, and at
                // TotalBet 600 they give 2.
                foreach (BonusBetInfo record in parsedParams.records)
                {
                    if (_betManager.TotalBet >= record.enabledTotalBet)
                    {
                        anteMult = record.anteMultiplier;
                    }
                }
            }
            // This adds the plural suffix for the format string when more than one line is played.
            var s = _betManager.CurrentLines > 1 ? "S" : "";
            _infoPanel.Show(string.Format(BetInfoFormat, _betManager.CurrentLines, (_betManager.CurrentBet.Value * anteMult).ToShortenedString(6, "#,0", true), s));
        }
    }
}
