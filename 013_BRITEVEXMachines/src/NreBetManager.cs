/*
 * Builds the bet and multiplier choice lists from the NRE start-game response and picks the
 * current line, multiplier and bet indexes. Only features of type BET and MULTIPLIER are kept,
 * each list sorted by level and then by value. One Initialize overload restores the bet whose
 * truncated total matches the last spin. The other picks the cheapest bet whose total reaches a
 * previous stake. Initialize stores the raw features, and RecalculateFeatures needs them: it
 * refilters those features for a player level and re-picks the bet index, and before any
 * Initialize call it does nothing.
 */
using System;
using System.Linq;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Machines.Networking.Model;

namespace BRITEVEX.Machines
{
	#region NreBetManager

	public class NreBetManager : BetManager
	{
		public NreBetManager(GameSession gameSession)
			: base(gameSession)
		{
		}

		public override void Initialize(StartGameResponseEx response)
		{
			NreStartGameResponse nreResponse = response.AsNre();
			_gameFeatures = nreResponse.gameFeatures;
			BetsFeatures = nreResponse.gameFeatures
								.Where(f => f.type.Equals("BET"))
								.OrderBy(f => f.levelId).ThenBy(f => f.value)
								.Select(f => new Bet { Id = f.id, LevelId = f.levelId, Value = f.value }).ToArray();
			MultipliersFeatures = nreResponse.gameFeatures
								.Where(f => f.type.Equals("MULTIPLIER"))
								.OrderBy(f => f.levelId).ThenBy(f => f.value)
								.Select(f => new Multiplier { Id = f.id, LevelId = f.levelId, Value = (int)f.value }).ToArray();

			// Lines holds the numbers 1 to linesCount, so a count of 20 gives 1..20 and a count of
			// 0 gives an empty array.
			Lines = Enumerable.Range(1, nreResponse.linesCount).ToArray();
			CurrentLinesIndex = GetLineIdx(nreResponse.lastSpinResult.linesCount);
			// FirstOrDefault on an int sequence yields 0 when no multiplier id matches, so the
			// first multiplier becomes the fallback.
			CurrentMultiplierIndex = MultipliersFeatures
													.Select((f, i) => new {Feature = f, Index = i})
													.Where(f => f.Feature.Id == nreResponse.lastSpinResult.betMultiplier.id)
													.Select(f => f.Index).FirstOrDefault();

			// Runs after the line and multiplier indexes are set, and its filter reads
			// CurrentLines and CurrentMultiplier. Both totals are truncated to int, so bet 0.5 ×
			// 20 lines × multiplier 1 = 10 matches a last spin of 10.0 or 10.9. With no match the
			// index is 0.
			CurrentBetIndex = BetsFeatures
							  .Select((f, i) => new {Feature = f, Index = i})
							  .Where(f => (int)(f.Feature.Value*CurrentLines*CurrentMultiplier.Value) == (int)(nreResponse.lastSpinResult.bet.value*nreResponse.lastSpinResult.linesCount*nreResponse.lastSpinResult.betMultiplier.value))
							  .Select(f => f.Index).FirstOrDefault();

			// Keeps the index within 0 to GetMaxBetIdx().
			if (CurrentBetIndex > GetMaxBetIdx())
			{
				CurrentBetIndex = GetMaxBetIdx();
			}
			else if (CurrentBetIndex < 0) CurrentBetIndex = 0;
		}

		public override void Initialize(StartGameResponseEx response, int prevBet)
		{
			NreStartGameResponse nreResponse = response.AsNre();
			_gameFeatures = nreResponse.gameFeatures;
			// Drops bets whose levelId is Int32.MaxValue and, unlike the other overload, copies
			// LevelDisable.
			BetsFeatures = nreResponse.gameFeatures
								.Where(f => f.type.Equals("BET") && f.levelId < Int32.MaxValue)
								.OrderBy(f => f.levelId).ThenBy(f => f.value)
								.Select(f => new Bet { Id = f.id, LevelId = f.levelId, LevelDisable = f.levelDisable, Value = f.value }).ToArray();
			MultipliersFeatures = nreResponse.gameFeatures
								.Where(f => f.type.Equals("MULTIPLIER"))
								.OrderBy(f => f.levelId).ThenBy(f => f.value)
								.Select(f => new Multiplier { Id = f.id, LevelId = f.levelId, Value = (int)f.value }).ToArray();

			Lines = Enumerable.Range(1, nreResponse.linesCount).ToArray();
			CurrentLinesIndex = GetLineIdx(nreResponse.lastSpinResult.linesCount);
			CurrentMultiplierIndex = MultipliersFeatures
													.Select((f, i) => new {Feature = f, Index = i})
													.Where(f => f.Feature.Id == nreResponse.lastSpinResult.betMultiplier.id)
													.Select(f => f.Index).FirstOrDefault();

			// Chooses the lowest-value bet whose total is at least prevBet. For bets 1, 2, 5 with
			// 10 lines and multiplier 1, a prevBet of 15 gives totals 10, 20 and 50, so index 1 is
			// chosen. A prevBet of 100 matches nothing, and FirstOrDefault gives index 0.
			CurrentBetIndex = BetsFeatures.Select((f, i) => new { Feature = f, Index = i })
											.Where(item => item.Feature.Value * CurrentLines * CurrentMultiplier.Value >= prevBet)
											.OrderBy(item => item.Feature.Value)
											.Select(item => item.Index).FirstOrDefault();

			if (CurrentBetIndex > GetMaxBetIdx())
			{
				CurrentBetIndex = GetMaxBetIdx();
			}
			else if (CurrentBetIndex < 0) CurrentBetIndex = 0;
		}

		/// <summary>
		/// Uses the same rule as the prevBet overload of Initialize, but here the result is not
		/// clamped.
		/// </summary>
		public override void RecalculateCurrentBetIndex(double prevBet)
		{
			CurrentBetIndex = BetsFeatures
				.Select((f, i) => new { Feature = f, Index = i })
				.Where(item => item.Feature.Value * CurrentLines * CurrentMultiplier.Value >= prevBet)
				.OrderBy(item => item.Feature.Value)
				.Select(item => item.Index).FirstOrDefault();
		}

		public override void RecalculateFeatures(int level)
		{
			// _gameFeatures is null until an Initialize call, and in that case the lists stay
			// unchanged.
			if (_gameFeatures != null)
			{
				// TotalBet is read before BetsFeatures is replaced, so the stake from the old list
				// becomes the target that the new bet must reach.
				double prevBet = TotalBet;

				// Keeps bets available at this level, where levelId ≤ level < levelDisable. For
				// example, level 3 keeps a bet with levelId 2 and levelDisable 5, and drops one
				// with levelDisable 3.
				BetsFeatures = _gameFeatures
								.Where(f => f.type.Equals("BET") && (f.levelDisable > level) && (f.levelId <= level))
								.OrderBy(f => f.levelId).ThenBy(f => f.value)
								.Select(f => new Bet { Id = f.id, LevelId = f.levelId, LevelDisable = f.levelDisable, Value = f.value }).ToArray();

				// Runs before the multiplier list is rebuilt, so the search reads the multiplier
				// in effect beforehand.
				RecalculateCurrentBetIndex(prevBet);

				// Multipliers are filtered only by levelDisable, and their levelId is not checked.
				MultipliersFeatures = _gameFeatures
								.Where(f => f.type.Equals("MULTIPLIER") && (f.levelDisable > level))
								.OrderBy(f => f.levelId).ThenBy(f => f.value)
								.Select(f => new Multiplier { Id = f.id, LevelId = f.levelId, Value = (int)f.value }).ToArray();
			}
		}
	}
	#endregion
}
