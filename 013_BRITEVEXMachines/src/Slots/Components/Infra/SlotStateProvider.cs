/*
 * Turns state-machine transitions into a SlotState and raises start and stop events for regular
 * and gift free spins. On a change, start events fire first, the specific one before
 * StartFreeSpins. Stop events follow, BeforeStopFreeSpins and StopFreeSpins before the specific
 * stop. StateChanged fires last, with the new and previous state. Leaving EndOfFreeSpins sets
 * Regular directly. The Idle entry that follows then finds the state unchanged, so the stop events
 * do not fire twice.
 */
using System;
using ReelsEngine.BaseGame.StateMachine;
using BRITEVEX.Machines.Networking.Model;

namespace BRITEVEX.Machines.Slots.Components.Infra
{
	public class SlotStateProvider
	{
		private readonly GameStateMachine<SpinResponseEx> _stateMachine;
		private SlotState _state;
		private bool _isAutospins;

		public SlotState State { get { return _state; } }
		public bool IsFreespins { get { return IsFreeSpinState(_state); } }
		public bool IsRegularFreespins { get { return IsRegularFreeSpins(_state); } }
		public bool IsGiftFreeSpins { get { return IsGiftFreeSpinsState(_state); } }
		/// <summary>
		/// Start or stop events fire only when the value actually changes; setting the same value
		/// again does nothing.
		/// </summary>
		public bool IsAutospins
		{
			get { return _isAutospins; }
			set
			{
				if (_isAutospins == value)
					return;
				_isAutospins = value;
				if (value)
					StartAutospins();
				else
					StopAutospins();
			}
		}

		/// <summary>
		/// Each event starts with an empty handler, so raising it with no subscribers does not
		/// throw.
		/// </summary>
		public event Action<SlotState, SlotState, SpinResponseEx> StateChanged = (c, p, r) => { };

		public event Action<SpinResponseEx> StartGeneralFreeSpins = r => { };
		public event Action<SpinResponseEx> StartFreeSpins = r => { };
		public event Action<SpinResponseEx> StartGiftFreeSpins = r => { };

		public event Action<SpinResponseEx> BeforeStopFreeSpins = r => { };
		public event Action<SpinResponseEx> StopGeneralFreeSpins = r => { };
		public event Action<SpinResponseEx> StopFreeSpins = r => { };
		public event Action<SpinResponseEx> StopGiftFreeSpins = r => { };

		public event Action StartAutospins = () => { };
		public event Action StopAutospins = () => { };

		public SlotStateProvider(GameStateMachine<SpinResponseEx> stateMachine)
		{
			_stateMachine = stateMachine;
			_state = SlotState.Unknown;

			stateMachine.Idle.ParamedEntering += (c, p) => SetState(c, SlotState.Regular);
			stateMachine.BeginFreeSpins.ParamedExited += (c, p) => SetState(c, SlotState.RegularFreespins);
			stateMachine.FreeSpinRecovery.ParamedEntered += (c, p) => SetState(c, SlotState.RegularFreespins);
			stateMachine.FreeSpin.ParamedEntered += (c, p) => SetState(c, SlotState.RegularFreespins);
			stateMachine.GiftSpinRecovery.ParamedEntered += (c, p) => SetState(c, SlotState.GiftFreespins);
			stateMachine.BeginGiftSpins.ParamedExited += (c, p) => SetState(c, SlotState.GiftFreespins);
			stateMachine.GiftSpin.ParamedEntered += (c, p) => SetState(c, SlotState.GiftFreespins);

			stateMachine.EndOfFreeSpins.ParamedEntered += (c, p) =>
			{
				BeforeStopFreeSpins(c);
			};

			// Fires StopFreeSpins and, from regular free spins only, StopGeneralFreeSpins, then
			// switches to Regular without SetState. StopGiftFreeSpins is not raised on this path.
			stateMachine.EndOfFreeSpins.ParamedExited += (c, p) =>
			{
				StopFreeSpins(c);
				if (IsRegularFreeSpins(_state))
					StopGeneralFreeSpins(c);
				OnStateChanged(SlotState.Regular, _state, c);
			};
		}

		/// <summary>
		/// The same state does nothing. Going from a state without the RegularFreespins bits to
		/// RegularFreespins raises StartGeneralFreeSpins, then StartFreeSpins, then StateChanged.
		/// </summary>
		private void SetState(SpinResponseEx response, SlotState value)
		{
			if (_state == value)
				return;

			var previous = _state;
			if (IsRegularFreeSpins(value) && !IsRegularFreeSpins(previous))
				StartGeneralFreeSpins(response);
			else if (IsGiftFreeSpinsState(value) && !IsGiftFreeSpinsState(previous))
				StartGiftFreeSpins(response);
			if (IsFreeSpinState(value) && !IsFreeSpinState(previous))
				StartFreeSpins(response);

			if (!IsFreeSpinState(value) && IsFreeSpinState(previous))
			{
				BeforeStopFreeSpins(response);
				StopFreeSpins(response);
			}
			if (!IsGiftFreeSpinsState(value) && IsGiftFreeSpinsState(previous))
				StopGiftFreeSpins(response);
			else if (!IsRegularFreeSpins(value) && IsRegularFreeSpins(previous))
				StopGeneralFreeSpins(response);

			OnStateChanged(value, previous, response);
		}

		private void OnStateChanged(SlotState value, SlotState previous, SpinResponseEx response)
		{
			_state = value;
			StateChanged(_state, previous, response);
		}

		/// <summary>
		/// States are tested by flag bits, so a value that holds all of the RegularFreespins bits
		/// counts as regular free spins.
		/// </summary>
		private bool IsRegularFreeSpins(SlotState state) { return (state & SlotState.RegularFreespins) == SlotState.RegularFreespins; }
		private bool IsGiftFreeSpinsState(SlotState state) { return (state & SlotState.GiftFreespins) == SlotState.GiftFreespins; }
		private bool IsFreeSpinState(SlotState state) { return IsRegularFreeSpins(state) || IsGiftFreeSpinsState(state); }
	}
}
