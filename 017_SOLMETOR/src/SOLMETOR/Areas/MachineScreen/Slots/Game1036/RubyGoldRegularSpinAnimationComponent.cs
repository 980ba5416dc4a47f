/*
 * Builds the info panel action shown after a spin with no win. It scales the per-line bet by the
 * ante multiplier of the highest reached tier, read from the start response's VDS features the
 * same way the bottom panel does it.
 */
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Reels;
using static SOLMETOR.Areas.Machine.Reels.ClassicActionPlans;
using SOLMETOR.Areas.MachineScreen.Slots.Game1036.bonus;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Newtonsoft.Json;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1036
{
    class RubyGoldRegularSpinAnimationComponent : RegularSpinAnimationComponent
    {
        public RubyGoldRegularSpinAnimationComponent(MachinesEventAggregator eventAggregator, BetManager betManager) : base(eventAggregator, betManager)
        {
        }

        protected override AbstractIntervalAction CreateNoWinAction()
        {
            var vdsParams = ((SpinResponseEx)StartGameResponse).VdsFeatures;
            // The multiplier stays 1 when there are no VDS features or when no record's
            // enabledTotalBet is reached.
            var anteMult = 1d;
            if (vdsParams != null)
            {
                var parsedParams = JsonConvert.DeserializeObject<RubyGoldVdsParamsDto>(vdsParams["enabledReelGroupFeature"].ToString());
                // Later records overwrite earlier matches, so the last reached record in array
                // order decides the multiplier.
                foreach (var record in parsedParams.records)
                {
                    if (_betManager.TotalBet >= record.enabledTotalBet)
                    {
                        anteMult = record.anteMultiplier;
                    }
                }
            }
            // For example, a per-line bet of 10 with multiplier 1.5 reports 15.
            return InfoPanel.NoWin(_eventAggregator, _betManager.CurrentLines, _betManager.CurrentBet.Value * anteMult);
        }
    }
}
