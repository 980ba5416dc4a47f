/*
 * Lowers the total bet (bet value × lines × multiplier) to at most a target value by stepping one
 * feature's index down from its current setting. Bet is tried first, then lines, then multiplier,
 * and the first feature that reaches the target wins. Only features flagged in the manager's
 * SupportedFeatures are tried. A feature that cannot reach the target is restored, and the next
 * feature is tried with the other indices unchanged. On success the chosen indices are pushed back
 * through the manager's setters, which raise its change events.
 */
using System;

namespace BRITEVEX.Machines
{
	public class BetCalculator
	{
		private readonly BetManager _betManager;

		public BetCalculator(BetManager betManager)
		{
			_betManager = betManager;
		}

		public bool AdjustTotalBetTo(double value)
		{
			int lineIndex = _betManager.CurrentLinesIndex;
			int betIndex = _betManager.CurrentBetIndex;
			int multiplierIndex = _betManager.CurrentMultiplierIndex;

			double totalBet(int b, int l, int m) => _betManager.BetsFeatures[b].Value * _betManager.Lines[l] * _betManager.MultipliersFeatures[m].Value;

			// Short-circuit order means only one feature moves. Example: bet values [1,2,5] at
			// index 2, 10 lines, multiplier 1, target 25 gives bet index 1 (total 20); lines and
			// multiplier are left alone.
			if (!TryIncreaseFeature(Features.Bet, ref betIndex, i => totalBet(i, lineIndex, multiplierIndex), value)
				&& !TryIncreaseFeature(Features.Lines, ref lineIndex, i => totalBet(betIndex, i, multiplierIndex), value)
				&& !TryIncreaseFeature(Features.Multiplier, ref multiplierIndex, i => totalBet(betIndex, lineIndex, i), value))
			{
				return false;
			}
			_betManager.SetLines(_betManager.Lines[lineIndex], true);
			_betManager.SetBet(_betManager.BetsFeatures[betIndex].Id);
			_betManager.SetMultiplier(_betManager.MultipliersFeatures[multiplierIndex].Id);
			return true;
		}

		/// <summary>
		/// Only indices below the current one are tested, so index 0 or an unsupported feature
		/// returns false with the index untouched.
		/// </summary>
		private bool TryIncreaseFeature(Features feature, ref int index, Func<int, double> totalBet, double value)
		{
			if ((_betManager.SupportedFeatures & feature) == feature)
			{
				int start = index;
				while (index > 0)
				{
					--index;

					if (totalBet(index) <= value)
					{
						return true;
					}
				}
				index = start;
			}
			return false;
		}
	}
}
