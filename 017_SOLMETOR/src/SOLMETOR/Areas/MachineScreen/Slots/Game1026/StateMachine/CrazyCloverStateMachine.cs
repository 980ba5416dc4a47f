/*
 * Extends the base game state machine with Respin and RespinRecovery states and the transitions
 * around them. A stop whose response has respins enters Respin, whose SpinEvent repost leads to
 * BeginMakeRequest; a request made while the previous response had respins goes to Stopping. At
 * initialisation or from free-spin recovery, a response with respins enters RespinRecovery and
 * then moves on to Respin. All new transitions share the base ResponseHolder and are exposed as
 * properties so animation components can attach to them.
 */
using Evtero;
using Evtero.Fsm;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.BaseGame.StateMachine.States;

using GSM = ReelsEngine.BaseGame.StateMachine;
using BRITEVEX.Machines.Networking.Model;
using ReelsEngine.BaseGame.StateMachine.Transitions;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using ReelsEngine.BaseGame.StateMachine.Events;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026.StateMachine
{
    class CrazyCloverStateMachine<TResponse> : GameStateMachine<TResponse>
            where TResponse : SpinResponseEx
    {
        public ResponseState<TResponse> Respin { get; private set; }

        public ResponseState<TResponse> RespinRecovery { get; private set; }

        public InitToRespinRecovery<TResponse> InitToRespinRecovery { get; private set; }
        public RespinRecoveryToRespin<TResponse> RespinRecoveryToRespin { get; private set; }

        public StopToRespin<TResponse> StopToRespin { get; private set; }
        public RespinToMakeRequest RespinToMakeRequest { get; private set; }
        public MakeRequestToStopRespin<TResponse> MakeRequestToStopRespin { get; private set; }
        public FreeSpinsRecoveryToRespinRecovery<TResponse> FreeSpinsRecoveryToRespinRecovery { get; private set; }

        public CrazyCloverStateMachine(Game game, IFramePulse pulse, ISpinRequestor<TResponse> spinRequestor)
            : base(game, pulse, spinRequestor)
        {
        }

        /// <summary>
        /// base.CreateStates runs first so the base states exist beside the two new ones.
        /// </summary>
        protected override void CreateStates()
        {
            base.CreateStates();
            Respin = CreateState("Respin");
            RespinRecovery = CreateState("RespinRecovery");
        }

        /// <summary>
        /// Publishes the base StopToImmediatelyStop transition so the animation component can
        /// attach to it.
        /// </summary>
        public StopToImmediatelyStop<TResponse> StopToImmediatelyStopTransition => base.StopToImmediatelyStop;

        protected override void CreateTransitions()
        {
            // Must come first: InitGame, Stop, MakeRequest and FreeSpinRecovery, which receive the
            // new transitions, come from the base.
            base.CreateTransitions();
            InitToRespinRecovery = new InitToRespinRecovery<TResponse>(RespinRecovery, ResponseHolder);
            InitGame.AddTransition(InitToRespinRecovery);

            RespinRecoveryToRespin = new RespinRecoveryToRespin<TResponse>(Respin, ResponseHolder);
            RespinRecovery.AddTransition(RespinRecoveryToRespin);

            StopToRespin = new StopToRespin<TResponse>(Respin, ResponseHolder);
            Stop.AddTransition(StopToRespin);

            RespinToMakeRequest = new RespinToMakeRequest(BeginMakeRequest);
            Respin.AddTransition(RespinToMakeRequest);

            MakeRequestToStopRespin = new MakeRequestToStopRespin<TResponse>(Stopping, ResponseHolder);
            MakeRequest.AddTransition(MakeRequestToStopRespin);

            FreeSpinsRecoveryToRespinRecovery = new FreeSpinsRecoveryToRespinRecovery<TResponse>(RespinRecovery, ResponseHolder);
            FreeSpinRecovery.AddTransition(FreeSpinsRecoveryToRespinRecovery);
        }
    }
}
