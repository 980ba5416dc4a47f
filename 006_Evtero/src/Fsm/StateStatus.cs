/*
 * Exited is 0 and the default; Active aliases Entered at 2.
 */
namespace Evtero.Fsm
{
    public enum StateStatus
    {
        Exited,
        Entering,
        Entered,
        Active = Entered
    }
}
