/*
 * A leaf state that always reports finished and, once entered, announces completion through
 * DoFinish, which walks up every ancestor.
 */
using Evtero.Events;

namespace Evtero.Fsm
{
    public class FinalState : AbstractState
    {
        // Constructors

        public FinalState() : this(null)
        {
        }

        public FinalState(BaseState parent) : base(parent)
        {
        }


        // Methods

        public override bool IsFinished()
        {
            return true;
        }

        protected override void OnEntering(Event e)
        {
        }

        /// <summary>
        /// This runs inside DoEnter, so Finished is raised before Status becomes Entered and before
        /// the Entered event.
        /// </summary>
        protected override void OnEntered(Event e)
        {
            DoFinish();
        }

        protected override void OnExit(Event e)
        {
        }
    }
}
