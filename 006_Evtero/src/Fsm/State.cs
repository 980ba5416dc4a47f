/*
 * NotRunning is 0, so a default State reads NotRunning.
 */
namespace Evtero.Fsm
{
    public enum State
    {
        NotRunning,
        Running
    }
}
