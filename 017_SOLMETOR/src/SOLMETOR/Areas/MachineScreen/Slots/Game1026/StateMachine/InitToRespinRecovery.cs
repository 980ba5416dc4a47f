/*
 * Transition from game initialisation to respin recovery when the restored response has respins
 * and no free spins.
 */
using Evtero.Fsm;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026.StateMachine
{
    class InitToRespinRecovery<TResponse> : ResponseTransition<TResponse>
            where TResponse : SpinResponseEx
    {
        public InitToRespinRecovery(BaseState targetState, ResponseHolder<TResponse> responseHolder)
            : base(targetState, responseHolder)
        {}

        /// <summary>
        /// The opposite free-spin case of FreeSpinsRecoveryToRespinRecovery: RespinCount 2 with
        /// FreeSpins.Count 1 fails here.
        /// </summary>
        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return re.Response.RespinCount > 0 && re.Response.FreeSpins.Count == 0;
        }
    }
}
