/*
 * Fires when its Rule accepts an event, and never fires without a Rule. Reset is called when the
 * source state is entered and forwards to the Rule.
 */
using Evtero.Events;
using Evtero.Rules;

namespace Evtero.Fsm
{
    public class RuleTransition : AbstractTransition
    {
        // Fields

        public AbstractRule Rule;


        // Constructors

        public RuleTransition(AbstractState targetState) : this(targetState, null)
        {
        }

        public RuleTransition(AbstractState targetState, BaseState sourceState) : base(targetState, sourceState)
        {
        }


        // Methods

        public override bool EventTest(Event e)
        {
            return Rule != null && Rule.Test(e);
        }

        public override void Reset()
        {
            if (Rule != null)
                Rule.Reset();
        }
    }
}
