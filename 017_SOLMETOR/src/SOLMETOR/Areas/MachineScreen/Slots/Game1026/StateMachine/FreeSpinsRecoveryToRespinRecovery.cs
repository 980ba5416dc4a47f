/*
 * Transition from free-spin recovery to respin recovery when the restored response still has
 * respins and free spins.
 */
using Evtero.Fsm;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026.StateMachine
{
    public class FreeSpinsRecoveryToRespinRecovery<TResponse> : ResponseTransition<TResponse>
            where TResponse : SpinResponseEx
    {
        public FreeSpinsRecoveryToRespinRecovery(BaseState targetState, ResponseHolder<TResponse> responseHolder)
            : base(targetState, responseHolder)
        {}

        /// <summary>
        /// Example: RespinCount 1 with one free spin entry passes; RespinCount 1 with no free spins
        /// fails.
        /// </summary>
        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return re.Response.RespinCount > 0 && re.Response.FreeSpins.Count > 0;
        }
    }
}
