/*
 * Changes only the no-win step of regular spins so that it shows a fixed message in the info
 * panel. The message is upper-cased with invariant culture before it is shown.
 */
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Actions.Interval;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
	public class FruitnadoRegularSpinAnimationComponent : RegularSpinAnimationComponent
	{
		public FruitnadoRegularSpinAnimationComponent(MachinesEventAggregator eventAggregator, BetManager betManager)
			: base(eventAggregator, betManager)
		{
		}

		protected override AbstractIntervalAction CreateNoWinAction()
		{
			return ClassicActionPlans.InfoPanel.SetText(_eventAggregator, "All pays shown with a minimum wager per symbol! Game Over!".ToUpperInvariant());
		}
	}
}
