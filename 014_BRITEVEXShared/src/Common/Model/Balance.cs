/*
 * Keeps a balance as three numbers: a real balance, a display balance shown to the user, and a
 * delta held back from the display. Balance recomputes display as real minus delta, logs every
 * call with its state, and only logs broken rules instead of throwing. OptimisticBalance moves
 * display together with real and leaves UpdateBalance empty. The Silent methods change the stored
 * numbers without raising Changed. A typical sequence sets a new real balance and delta silently,
 * then reveals the delta stepwise with DecreaseDelta, each step raising Changed(previous, new).
 */
using System;
using System.Diagnostics;
using Core;
using SF.Common.Utils;
using XLog;

namespace BRITEVEX.Shared.Common.Model
{
	public interface IBalance
	{
		double DisplayBalance { get; }
		double RealBalance { get; }
		double Delta { get; }

		event Action<double, double> Changed; // prevBalance, newBalance

		void SetRealBalance(double realBalance);
		void DecreaseBalance(double delta);
		void SetRealBalanceSilent(double realBalance, double delta);
		void SetRealBalanceSilent(double realBalance);
		void DecreaseRealBalanceAndDeltaSilent(double delta);
		void DecreaseDelta(double delta);
		void UpdateBalance();
		void ResetDeltaSilent();

		[Obsolete]
		void SetBalanceInMachinesCheat(double balance);
		event Action Updated;
	}

	/// <summary>
	/// Display tracks real directly here, because SetRealBalance overwrites both and delta never
	/// enters the display. DecreaseDelta instead adds the amount to display: display 100 and
	/// DecreaseDelta(20) give display 120, with delta lowered by 20.
	/// </summary>
	public class OptimisticBalance : IBalance
	{
		private double _displayBalance;
		private double _realBalance;
		private double _delta;

		public double DisplayBalance => _displayBalance;
		public double RealBalance => _realBalance;
		public double Delta => _delta;

		public void SetRealBalance(double realBalance)
		{
			var prevBalance = _displayBalance;
			_realBalance = realBalance;
			_displayBalance = realBalance;
			Changed(prevBalance, _displayBalance);
		}

		public void DecreaseBalance(double delta)
		{
			var prevBalance = _displayBalance;
			_realBalance -= delta;
			_displayBalance -= delta;
			Changed(prevBalance, _displayBalance);
		}

		public void SetRealBalanceSilent(double realBalance, double delta)
		{
			_realBalance = realBalance;
			_delta = delta;
		}

		public void SetRealBalanceSilent(double realBalance)
		{
			_realBalance = realBalance;
		}

		public void DecreaseRealBalanceAndDeltaSilent(double delta)
		{
			_realBalance -= delta;
			_delta -= delta;
		}

		public void DecreaseDelta(double delta)
		{
			var prevBalance = _displayBalance;
			_delta -= delta;
			_displayBalance += delta;
			Changed(prevBalance, _displayBalance);
		}

		/// <summary>
		/// Does nothing here; display only changes in SetRealBalance, DecreaseBalance and
		/// DecreaseDelta.
		/// </summary>
		public void UpdateBalance() { }

		public void ResetDeltaSilent()
		{
			_delta = 0;
		}

		[Conditional("DEV_BUILD")]
		private void OnUpdated()
		{
		}

		[Obsolete]
		public void SetBalanceInMachinesCheat(double balance)
		{
			SetRealBalance(balance);
		}

		/// <summary>
		/// Both events start with an empty handler, so they can be invoked with no subscribers and
		/// no null check.
		/// </summary>
		public event Action<double, double> Changed = (a, b) => { };
		public event Action Updated = () => { };
	}

	/// <summary>
	/// Display is derived as real minus delta whenever it is recomputed; real 150 and delta 50 show
	/// 100. The rule checks only log an error or warning, so a bad call still applies its change.
	/// </summary>
	public class Balance : IBalance
	{
		private static readonly Logger Log = LogManager.Default.GetLogger("Balance");

		public double DisplayBalance => _displayBalance;
		public double RealBalance => _realBalance;
		public double Delta => _delta;

		public event Action<double, double> Changed = (a, b) => { }; // prevBalance, newBalance

		private double _displayBalance;
		private double _realBalance;
		private double _delta;

		public void SetRealBalance(double realBalance)
		{
			Log.Debug($"SetRealBalance (double realBalance = {realBalance:F2}). {PrintState()}");
			var prevBalance = _displayBalance;
			_realBalance = realBalance;
			// Any delta still pending is subtracted, so a silently stored amount stays hidden
			// after a real-balance refresh.
			_displayBalance = _realBalance - _delta;
			Changed(prevBalance, _displayBalance);
		}

		public void DecreaseBalance(double delta)
		{
			Log.Debug($"DecreaseBalance(double delta = {delta:F2}). {PrintState()}");
			AssertDeltaMoreThanZero(delta);

			var prevBalance = _displayBalance;
			_realBalance -= delta;
			// Delta is untouched, so display stays equal to real minus delta if it was before.
			_displayBalance -= delta;
			Changed(prevBalance, _displayBalance);
		}

		/// <summary>
		/// Stores a new real balance and a pending delta without touching display or raising
		/// Changed. With display 100, SetRealBalanceSilent(150, 50) leaves display 100, real 150
		/// and delta 50.
		/// </summary>
		public void SetRealBalanceSilent(double realBalance, double delta)
		{
			Log.Debug($"SetRealBalanceSilent(double realBalance = {realBalance:F2}, double delta = {delta:F2}). {PrintState()}");
			AssertDeltaMoreThanZero(delta);
			// Warns, and breaks into an attached debugger, if an earlier delta is still
			// outstanding; the new delta is then added on top of it.
			AssertCurrentDeltaIsZero("Setting new delta without first decreasing existing one!");
			_realBalance = realBalance;
			_delta += delta;
		}

		public void SetRealBalanceSilent(double realBalance)
		{
			Log.Debug($"SetRealBalanceSilent(double realBalance = {realBalance:F2}). {PrintState()}");
			_realBalance = realBalance;
		}

		/// <summary>
		/// Lowers real and delta by the same amount, so real minus delta and the display stay
		/// unchanged. Real 150 and delta 50, called with 50, give real 100, delta 0 and display
		/// still 100.
		/// </summary>
		public void DecreaseRealBalanceAndDeltaSilent(double delta)
		{
			Log.Debug($"DecreaseRealBalanceAndDeltaSilent(double delta = {delta:F2}). {PrintState()}");
			AssertDeltaMoreThanZero(delta);
			AssertDecreasedDeltaNotNegative(delta);
			_realBalance -= delta;
			_delta -= delta;
		}

		/// <summary>
		/// Reveals part of the pending delta. Continuing the example, DecreaseDelta(20) turns delta
		/// 50 into 30 and display 100 into 120, raising Changed(100, 120).
		/// </summary>
		public void DecreaseDelta(double delta)
		{
			Log.Debug($"DecreaseDelta(double delta = {delta:F2}). {PrintState()}");
			AssertDeltaMoreThanZero(delta);
			AssertDecreasedDeltaNotNegative(delta);
			// The previous value is recomputed as real minus delta, not read from _displayBalance.
			// It can therefore differ from what was last shown if real was changed silently.
			var prevBalance = _realBalance - _delta;
			_delta -= delta;

			_displayBalance = _realBalance - _delta;
			Changed(prevBalance, _displayBalance);
		}

		public void UpdateBalance()
		{
			Log.Debug($"UpdateBalance(). {PrintState()}");
			// Expects the delta to be fully revealed first. With a delta left over it warns, but
			// still recomputes display and raises Changed.
			AssertCurrentDeltaIsZero("UpdateBalance: _delta > 0.0");
			var prevBalance = _displayBalance;
			_displayBalance = _realBalance - _delta;
			Changed(prevBalance, _displayBalance);
		}

		/// <summary>
		/// Drops any pending delta and sets display to real without raising Changed, so listeners
		/// get no event for this jump.
		/// </summary>
		public void ResetDeltaSilent()
		{
			Log.Debug($"ResetDeltaSilent(). {PrintState()}");
			_delta = 0;
			_displayBalance = _realBalance - _delta;
		}

		[Obsolete]
		public void SetBalanceInMachinesCheat(double balance)
		{
			Log.Debug($"SetBalanceInMachinesCheat(double balance = {balance:F2})");
			SetRealBalance(balance);
		}

		/// <summary>
		/// Logs an error for an amount that is negative or that IsInsignificant accepts; the caller
		/// continues either way.
		/// </summary>
		private void AssertDeltaMoreThanZero(double delta)
		{
			if (delta.IsInsignificant() || delta < 0)
			{
				var msg = $"delta = {delta} <= 0.0";
				Log.Error(msg);
			}
		}

		/// <summary>
		/// Logs an error only when the new delta would be negative and not accepted by
		/// IsInsignificant.
		/// </summary>
		private void AssertDecreasedDeltaNotNegative(double delta)
		{
			var newDelta = _delta - delta;
			if (!newDelta.IsInsignificant() && newDelta < 0)
			{
				var msg = $"_delta - delta = {_delta - delta} < 0.0";
				Log.Error(msg);
			}
		}

		/// <summary>
		/// Pauses an attached debugger before logging, so the state can be inspected at the call
		/// that broke the rule.
		/// </summary>
		private void AssertCurrentDeltaIsZero(string assertFailMessage)
		{
			if (!_delta.IsInsignificant())
			{
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
				Log.Warn(assertFailMessage);
			}
		}

		private string PrintState()
		{
			var state = $"Delta = {_delta:F2}, RealBalance = {_realBalance:F2}, DisplayBalance = {_displayBalance:F2}";
			return state;
		}

		[Conditional("DEV_BUILD")]
		private void Throw(string message)
		{
			if (Debugger.IsAttached)
			{
				Debugger.Break();
			}

			throw new BalanceDesyncException(message);
		}

		[Conditional("DEV_BUILD")]
		private void OnUpdated()
		{
			Updated();
		}

		public event Action Updated = () => { };
	}

	public class BalanceDesyncException : AppException
	{
		public BalanceDesyncException(string message) : base(message)
		{
		}

		public BalanceDesyncException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
