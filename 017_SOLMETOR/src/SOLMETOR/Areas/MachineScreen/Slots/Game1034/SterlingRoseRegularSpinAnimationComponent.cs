/*
 * Puts the game's icon enumerator into dimmed mode each time the state machine enters its
 * init-game state; nothing here turns that mode off again.
 */
using Evtero.Fsm;
using ReelsEngine.BaseGame.StateMachine;
using SOLMETOR.Areas.Machine.Components.Animation;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
	internal class SterlingRoseRegularSpinAnimationComponent : RegularSpinAnimationComponent
	{
		public SterlingRoseRegularSpinAnimationComponent(MachinesEventAggregator eventAggregator, BetManager betManager) : base(eventAggregator, betManager)
		{
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
            var statemachine = GameEnvironment.GameStateMachine;
            // The handler is subscribed once, during initialization, and captures this enumerator
            // instance.
            var enumerator = GameEnvironment.IconEnumerator as SterlingRoseIconEnumerator;

			(statemachine.InitGame as AbstractState).Entered += () =>
			{
				enumerator.isDimmedIcons = true;
			};
		}
	}
}
