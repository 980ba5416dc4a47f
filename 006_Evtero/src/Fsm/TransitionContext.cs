/*
 * Drives one firing of a state machine transition between its source and target states. DoTrigger
 * stores the event and, when the states differ, exits the source and starts entering the target
 * before handing itself to the transition. Later, DoFinish or DoInterrupt raises Released and then
 * notifies the transition. Only DoFinish completes entering the target.
 */
using System;
using Evtero.Events;

namespace Evtero.Fsm
{
	public class TransitionContext
	{
		readonly bool _changingState;
		public readonly AbstractTransition Transition;
		public readonly AbstractState SourceState;
		public readonly AbstractState TargetState;
		public Event Event;

		public event Action<TransitionContext> Released;

		public TransitionContext(AbstractTransition transition)
		{
			Transition = transition;

			TargetState = transition.TargetState;
			SourceState = transition.SourceState;

			// A self-transition is detected once here, and for one the source state is never
			// exited.
			_changingState = Transition.SourceState != Transition.TargetState;
		}

		public void DoTrigger(Event e)
		{
			Event = e;

			if (_changingState)
			{
				SourceState.DoExit(e);
				TargetState.DoEntering(e);
			}
			else if (TargetState.Status == StateStatus.Entering)
			{
				TargetState.DoEnter(e);
			}

			Transition.DoTrigger(this);
		}

		public void DoInterrupt()
		{
			if (Released != null)
				Released(this);

			Transition.DoInterrupt(this);
		}

		public void DoFinish()
		{
			if (Released != null)
				Released(this);

			// The stored trigger event is used to complete entering the target state.
			if (_changingState)
			{
				Transition.TargetState.DoEnter(Event);
			}

			Transition.DoFinish(this);
		}
	}
}
