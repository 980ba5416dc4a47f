using System.Collections.Generic;

namespace Communicator.Core
{
    public class ActionNode
    {
        public string Description { get; set; }

        public string Type { get; set; }


        public float Duration { get; set; }


        public List<ActionNode> Children { get; set; }
    }

    public class StateMachineNode
    {
        public List<StateMachineNode> Children { get; set; }
        /// <summary>
        /// If state machine works with sequential nodes, index of active node will be stored here. Most of state machines are parallel.
        /// </summary>
        public int[] ActiveStates { get; set; }

        public string Id { get; set; }
        public ActionNode EnterAction { get; set; }

        public StateMachineStatus State { get; set; }
    }

    public class SceneObjectStateChange
    {
        public string Text { get; set; }
    }
}
