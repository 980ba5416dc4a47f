/*
 * Relays the game state machine's state events as the IReelStateProvider events that reel code
 * listens to. Entering MakeRequest raises SpinStarted, leaving it raises SpinResponse, leaving
 * Stop raises SpinStopped, entering ImmediatelyStop raises ImmediatelyStop, and entering InitGame
 * raises InitGameResponse. Idle entry and exit raise StartIdle and StopIdle. The constructor
 * attaches seven handlers and Dispose detaches the same seven, so relaying continues until the
 * instance is disposed. Each raiser is virtual so derived providers can change what is forwarded.
 */
using System;
using ReelsEngine.BaseGame.StateMachine;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.Machine.Reels
{
    public class DefaultReelStateProvider : IReelStateProvider, IDisposable
    {
        private readonly GameStateMachine<SpinResponseEx> _gameStateMachine;

        public DefaultReelStateProvider(GameStateMachine<SpinResponseEx> gameStateMachine)
        {
            _gameStateMachine = gameStateMachine;
            // Subscribing in the constructor means events flow as soon as the provider exists.
            _gameStateMachine.MakeRequest.Entering += OnSpinStarted;
            _gameStateMachine.Stop.Exited += OnSpinStopped;
            _gameStateMachine.ImmediatelyStop.Entered += OnImmediatelyStop;
            // SpinStarted fires on entering MakeRequest and SpinResponse on leaving it, so
            // listeners always see a spin's start before its response.
            _gameStateMachine.MakeRequest.ParamedExited += OnSpinResponse;
            _gameStateMachine.InitGame.ParamedEntered += OnInitGame;
            _gameStateMachine.Idle.Entering += OnStartIdle;
            _gameStateMachine.Idle.Exited += OnStopIdle;
        }

        /// <summary>
        /// Must stay an exact mirror of the constructor's subscriptions, or the state machine keeps
        /// calling into a disposed provider.
        /// </summary>
        public void Dispose()
        {
            _gameStateMachine.MakeRequest.Entering -= OnSpinStarted;
            _gameStateMachine.Stop.Exited -= OnSpinStopped;
            _gameStateMachine.ImmediatelyStop.Entered -= OnImmediatelyStop;
            _gameStateMachine.MakeRequest.ParamedExited -= OnSpinResponse;
            _gameStateMachine.InitGame.ParamedEntered -= OnInitGame;
            _gameStateMachine.Idle.Entering -= OnStartIdle;
            _gameStateMachine.Idle.Exited -= OnStopIdle;
        }

        public event Action SpinStarted;
        public event Action SpinStopped;
        public event Action ImmediatelyStop;
        public event Action StartIdle;
        public event Action StopIdle;
        public event Action<SpinResponseEx, SpinResponseEx> SpinResponse;
        public event Action<SpinResponseEx, SpinResponseEx> InitGameResponse;

        protected virtual void OnSpinStarted()
        {
            // An event with no handlers is null, and invoking it would throw, so the call is
            // skipped.
            if (SpinStarted == null)
            {
                return;
            }
            SpinStarted();
        }

        protected virtual void OnSpinStopped()
        {
            if (SpinStopped == null)
            {
                return;
            }
            SpinStopped();
        }

        protected virtual void OnImmediatelyStop()
        {
            if (ImmediatelyStop == null)
            {
                return;
            }
            ImmediatelyStop();
        }

        /// <summary>
        /// The current and previous responses are forwarded unchanged.
        /// </summary>
        protected virtual void OnSpinResponse(SpinResponseEx current, SpinResponseEx previous)
        {
            if (SpinResponse == null)
            {
                return;
            }
            SpinResponse(current, previous);
        }

        protected virtual void OnInitGame(SpinResponseEx current, SpinResponseEx previous)
        {
            if (InitGameResponse == null)
            {
                return;
            }
            InitGameResponse(current, previous);
        }

        protected virtual void OnStartIdle()
        {
            if (StartIdle == null)
            {
                return;
            }
            StartIdle();
        }

        protected virtual void OnStopIdle()
        {
            if (StopIdle == null)
            {
                return;
            }
            StopIdle();
        }
    }
}
