/*
 * Flag bits choosing which parts of an object to return, where All (0x7) leaves out OnlyPath, plus
 * a three-step state machine status.
 */
using System;

namespace Communicator.Core
{
    [Flags]
    public enum ObjectState
    {
        None = 0x0,
        Properties = 0x1,
        StateMachine = 0x2,
        Children = 0x4,
        OnlyPath = 0x8,
        All = Properties | StateMachine | Children
    }

    public enum StateMachineStatus
    {
        Exited,
        Entering,
        Entered,
    }
}
