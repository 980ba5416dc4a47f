/*
 * A balance with a real value, a displayed value and a delta. Changed passes two doubles, and
 * Updated passes none.
 */
using System;

namespace BRITEVEX.Shared.Common.Model
{
	public interface IBalance
	{
		event Action<double, double> Changed;
		event Action Updated;
		double DisplayBalance { get; }
		double RealBalance { get; }
		double Delta { get; }

		void SetRealBalance(double realBalance);
		void DecreaseBalance(double delta);
		void SetRealBalanceSilent(double realBalance, double delta);
		void SetRealBalanceSilent(double realBalance);
		void DecreaseRealBalanceAndDeltaSilent(double delta);
		void DecreaseDelta(double delta);
		void UpdateBalance();
		void ResetDeltaSilent();
		/// <summary>
		/// Marked Obsolete, so every call to it draws a compiler warning.
		/// </summary>
		[Obsolete]
		void SetBalanceInMachinesCheat(double balance);
	}

}
