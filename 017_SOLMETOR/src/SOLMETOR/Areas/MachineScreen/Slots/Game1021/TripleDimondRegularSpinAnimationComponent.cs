/*
 * Overrides the line animation of a regular, non-auto spin for TripleDimond. A spin with no
 * winning line shows only the no-win info panel message, with no added delay, unlike the auto-spin
 * path in TripleDimondActionPlanBuilder. That message uses one less than CurrentLines and the
 * total bet divided by that count. Any win uses the base animation.
 */
using System.Linq;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Reels;
using ReelsEngine;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots;
using Evtero.Actions.Interval;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1021
{
    class TripleDimondRegularSpinAnimationComponent : RegularSpinAnimationComponent
    {
        #region Constructors

        public TripleDimondRegularSpinAnimationComponent(MachinesEventAggregator eventAggregator, BetManager betManager)
            : base(eventAggregator, betManager)
        {
        }

        #endregion

        #region Overrides of RegularSpinAnimationComponent

        protected override AbstractIntervalAction CreateLineAnimation(BaseActionPlanBuilder apb, SpinResponseEx response,
            System.Func<IReelSoundModel> soundModelFactory)
        {
            if (response.WinLines.Count < 1)
            {
                var total = _betManager.TotalBet;
                var lines = _betManager.CurrentLines - 1;
                var bet = total / lines;

                return ClassicActionPlans.InfoPanel.NoWin(_eventAggregator, lines, bet);
            }
            else
                return base.CreateLineAnimation(apb, response, soundModelFactory);
        }

        #endregion
    }
}
