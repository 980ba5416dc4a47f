/*
 * Configures the bet manager from the ORE start-game response. Bet steps come from bets_info, line
 * counts run from 1 to lines_count, and the multiplier is fixed at 1. The user's saved lines and
 * bet are then selected. The second Initialize overload, level recalculation and every
 * multiplier-changing operation throw NotSupportedException.
 */
using System;
using System.Linq;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Machines.Networking.Model;

namespace BRITEVEX.Machines
{
	public class OreBetManager : BetManager
	{
		public OreBetManager(GameSession gameSession) : base(gameSession)
		{}

		public override void Initialize(StartGameResponseEx response)
		{
			var oreResponse = response.AsOre(); 
			// Sorting by level_id first keeps GetFeatureIndexById's early break valid;
			// LevelDisable is left at 0.
			BetsFeatures = oreResponse.bets_info.OrderBy(b => b.Value.level_id).ThenBy(b => b.Value.value).Select(b => new Bet { Id = b.Value.id, LevelId = b.Value.level_id, Value = b.Value.value })
				.ToArray();
			// Example: lines_count 20 gives 1..20.
			Lines = Enumerable.Range(1, oreResponse.lines_count).ToArray();
			CurrentLinesIndex = GetLineIdx(oreResponse.user_bet.lines_count);
			// If the saved bet id is absent, FirstOrDefault yields 0, the first bet.
			CurrentBetIndex = BetsFeatures.Select((b, i) => new { Feature = b, Index = i }).Where(f => f.Feature.Id == oreResponse.user_bet.bet.id).Select(f => f.Index)
				.FirstOrDefault();
			// A single multiplier of 1 makes TotalBet equal bet × lines.
			MultipliersFeatures = new[] { new Multiplier { Id = 1, Value = 1 } };
			CurrentMultiplierIndex = 0;
			// Clamps the saved bet to the highest index the user's level allows.
			if (CurrentBetIndex > GetMaxBetIdx())
			{
				CurrentBetIndex = GetMaxBetIdx();
			}
			else if (CurrentBetIndex < 0)
			{
				CurrentBetIndex = 0;
			}
		}

		public override void Initialize(StartGameResponseEx response, int prevBet)
		{
			throw new NotSupportedException();
		}
		public override void RecalculateFeatures(int level)
		{
			throw new NotSupportedException();
		}

		#region Multiplier is not used in ORE

		public override void IncreaseMultiplier()
		{
			throw new NotSupportedException();
		}
		public override void DecreaseMultiplier()
		{
			throw new NotSupportedException();
		}
		public override void SetMaxMultiplier()
		{
			throw new NotSupportedException();
		}
		public override void SetMinMultiplier()
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
