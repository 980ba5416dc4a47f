/*
 * Keeps three option lists (bet steps, line counts and multipliers) with a current index into
 * each, and derives the total bet as their product. Subclasses fill the arrays and set the indices
 * in Initialize. Public methods then step, cycle or set each index and raise LinesChanged,
 * BetChanged or MultiplierChanged. Upper limits for bets and multipliers depend on the session
 * user's level and are cached until that level changes. SupportedFeatures decides which features
 * the max/min totals and SetMaxTotalBet adjust.
 */
using System;
using System.Linq;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Machines.Networking.Model;

namespace BRITEVEX.Machines
{
	public abstract class BetManager
	{
		#region Private fields

		/// <summary>
		/// Source of UserInfo.level, read by every max-index computation and id lookup.
		/// </summary>
		private readonly GameSession _gameSession;
		/// <summary>
		/// Level for which _maxBetIdx was computed; the constructor sets -1 so the first call
		/// recomputes for any other level.
		/// </summary>
		private int _lastLevel;
		private int _lastMultiplierLevel;
		private int _maxBetIdx;

		private int _maxMultiplierIdx;
		protected NreGameFeature[] _gameFeatures;

		#endregion

		#region Public Properties

		public Features SupportedFeatures { get; set; }

		/// <summary>
		/// Lines must be sorted ascending, since GetLineIdx binary-searches it, so the last entry
		/// is the largest.
		/// </summary>
		public int MaxLines => Lines[Lines.Length - 1];

		public Bet MaxBet => BetsFeatures[GetMaxBetIdx()];

		public int CurrentLines => Lines[CurrentLinesIndex];

		public Bet CurrentBet => BetsFeatures[CurrentBetIndex];

		public Multiplier MaxMultiplier => MultipliersFeatures[GetMaxMultiplierIdx()];

		public Multiplier CurrentMultiplier => MultipliersFeatures[CurrentMultiplierIndex];

		/// <summary>
		/// Example: bet 0.5 × 20 lines × multiplier 2 gives 20.
		/// </summary>
		public double TotalBet => CurrentBet.Value * CurrentLines * CurrentMultiplier.Value;

		public double MaxTotalBet => GetMaxTotalBet();

		public double MinTotalBet => GetMinTotalBet();

		#endregion

		#region Events

		/// <summary>
		/// Starting each event with a no-op handler lets the methods below invoke it without a null
		/// check.
		/// </summary>
		public event Action<int, bool> LinesChanged = (b, c) => { };
		public event Action<Bet> BetChanged = b => { };
		public event Action<Multiplier> MultiplierChanged = b => { };

		#endregion

		protected BetManager(GameSession gameSession)
		{
			_gameSession = gameSession;
			_lastLevel = -1;
			_lastMultiplierLevel = -1;
		}

		#region Public methods

		public abstract void Initialize(StartGameResponseEx response);
		public abstract void Initialize(StartGameResponseEx response, int prevBet);
		public abstract void RecalculateFeatures(int level);
		public virtual void RecalculateCurrentBetIndex(double prevBet) { }

		/// <summary>
		/// Example: MaxLines 25 with step 5 gives 5,10,15,20,25. MaxLines 24 gives 5..20 because
		/// integer division drops the remainder. A step of 0 throws DivideByZeroException.
		/// </summary>
		public void ConfigureLines(int step)
		{
			var max = MaxLines;
			ConfigureLines(Enumerable.Range(1, max / step).Select(l => l * step).ToArray());
		}

		/// <summary>
		/// The previous line count maps to its exact index, the next larger count, or the last
		/// entry, so the selection survives the new list.
		/// </summary>
		public void ConfigureLines(int[] lines)
		{
			int prevLines = CurrentLines;
			Lines = lines;
			CurrentLinesIndex = GetLineIdx(prevLines);
			LinesChanged(CurrentLines, true);
		}

		/// <summary>
		/// Wraps to 0 past the end; DecreaseLines wraps the other way.
		/// </summary>
		public void IncreaseLines()
		{
			CurrentLinesIndex++;
			if (CurrentLinesIndex > Lines.Length - 1)
			{
				CurrentLinesIndex = 0;
			}
			LinesChanged(CurrentLines, false);
		}

		public void DecreaseLines()
		{
			CurrentLinesIndex--;
			if (CurrentLinesIndex < 0)
			{
				CurrentLinesIndex = Lines.Length - 1;
			}
			LinesChanged(CurrentLines, false);
		}

		public void SetLines(int lines, bool silent = false)
		{
			CurrentLinesIndex = GetLineIdx(lines);
			LinesChanged(CurrentLines, silent);
		}

		/// <summary>
		/// Cycles only up to the level-limited maximum, not the end of BetsFeatures.
		/// </summary>
		public void IncreaseBet()
		{
			CurrentBetIndex++;
			if (CurrentBetIndex > GetMaxBetIdx())
			{
				CurrentBetIndex = 0;
			}
			BetChanged(CurrentBet);
		}

		public void DecreaseBet()
		{
			CurrentBetIndex--;
			if (CurrentBetIndex < 0)
			{
				CurrentBetIndex = GetMaxBetIdx();
			}
			BetChanged(CurrentBet);
		}

		public virtual void IncreaseMultiplier()
		{
			CurrentMultiplierIndex++;
			if (CurrentMultiplierIndex > GetMaxMultiplierIdx())
			{
				CurrentMultiplierIndex = 0;
			}
			MultiplierChanged(CurrentMultiplier);
		}

		public virtual void DecreaseMultiplier()
		{
			CurrentMultiplierIndex--;
			if (CurrentMultiplierIndex < 0)
			{
				CurrentMultiplierIndex = GetMaxMultiplierIdx();
			}
			MultiplierChanged(CurrentMultiplier);
		}

		public void SetMaxBet()
		{
			CurrentBetIndex = GetMaxBetIdx();
			BetChanged(CurrentBet);
		}

		public void SetMinBet()
		{
			CurrentBetIndex = 0;
			BetChanged(CurrentBet);
		}

		/// <summary>
		/// An unknown id, or one past the user's level, keeps the current index. The event fires
		/// only if the index changed or force is set.
		/// </summary>
		public void SetBet(int betId, bool force = false)
		{
			var prevBet = CurrentBetIndex;
			CurrentBetIndex = GetFeatureIndexById(BetsFeatures, betId, CurrentBetIndex);
			if (prevBet != CurrentBetIndex || force)
			{
				BetChanged(CurrentBet);
			}
		}

		public void SetMaxLines(bool silent = false)
		{
			CurrentLinesIndex = Lines.Length - 1;
			LinesChanged(CurrentLines, silent);
		}

		public void SetMinLines()
		{
			CurrentLinesIndex = 0;
			LinesChanged(CurrentLines, false);
		}

		public virtual void SetMaxMultiplier()
		{
			CurrentMultiplierIndex = GetMaxMultiplierIdx();
			MultiplierChanged(CurrentMultiplier);
		}

		public virtual void SetMinMultiplier()
		{
			CurrentMultiplierIndex = 0;
			MultiplierChanged(CurrentMultiplier);
		}

		/// <summary>
		/// Unlike SetBet, this always raises MultiplierChanged.
		/// </summary>
		public void SetMultiplier(int betId)
		{
			CurrentMultiplierIndex = GetFeatureIndexById(MultipliersFeatures, betId, CurrentMultiplierIndex);
			MultiplierChanged(CurrentMultiplier);
		}

		/// <summary>
		/// Each supported feature is maxed separately, raising one event apiece.
		/// </summary>
		public void SetMaxTotalBet(bool silent = false)
		{
			if ((SupportedFeatures & Features.Lines) == Features.Lines)
			{
				SetMaxLines(silent);
			}
			if ((SupportedFeatures & Features.Bet) == Features.Bet)
			{
				SetMaxBet();
			}
			if ((SupportedFeatures & Features.Multiplier) == Features.Multiplier)
			{
				SetMaxMultiplier();
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Unsupported features contribute their current value. Example: lines supported (max 25),
		/// bet unsupported (current 0.2), multiplier supported (max 3) gives 15.
		/// </summary>
		private double GetMaxTotalBet()
		{
			return
				1.0 *
				(((SupportedFeatures & Features.Lines) == Features.Lines) ? MaxLines : CurrentLines) *
				(((SupportedFeatures & Features.Bet) == Features.Bet) ? MaxBet.Value : CurrentBet.Value) *
				(((SupportedFeatures & Features.Multiplier) == Features.Multiplier) ? MaxMultiplier.Value : CurrentMultiplier.Value);
		}
		/// <summary>
		/// Uses index 0 of each list, which is not limited by level.
		/// </summary>
		private double GetMinTotalBet()
		{
			return
				1.0 *
				(((SupportedFeatures & Features.Lines) == Features.Lines) ? Lines[0] : CurrentLines) *
				(((SupportedFeatures & Features.Bet) == Features.Bet) ? BetsFeatures[0].Value : CurrentBet.Value) *
				(((SupportedFeatures & Features.Multiplier) == Features.Multiplier) ? MultipliersFeatures[0].Value : CurrentMultiplier.Value);
		}

		/// <summary>
		/// Scans from the top down to index 1 for the highest item whose [LevelId, LevelDisable)
		/// range contains the level. Index 0 is never tested and is the fallback.
		/// </summary>
		private int GetMaxFeatureIndex<T>(T[] features)
			where T : IFeature
		{
			var level = _gameSession.UserInfo.level;
			for (int i = features.Length - 1; i > 0; i--)
			{
				if (level >= features[i].LevelId && level < features[i].LevelDisable)
				{
					return Math.Max(0, i);
				}
			}
			return 0;
		}

		private int GetFeatureIndexById<T>(T[] features, int id, int @default) where T : IFeature
		{
			var level = _gameSession.UserInfo.level;
			for (int i = 0; i < features.Length; i++)
			{
				var current = features[i];
				if (current.LevelId > level)
				{
					break; // level was found but did not contains such value
				}
				if (current.Id == id)
				{
					return i;
				}
			}
			return @default;
		}

		protected int GetMaxBetIdx()
		{
			// Recomputed only when the level differs from the cached one.
			if (_gameSession.UserInfo.level != _lastLevel)
			{
				_maxBetIdx = GetMaxFeatureIndex(BetsFeatures);
				_lastLevel = _gameSession.UserInfo.level;
			}
			return _maxBetIdx;
		}
		private int GetMaxMultiplierIdx()
		{
			if (_gameSession.UserInfo.level != _lastMultiplierLevel)
			{
				_maxMultiplierIdx = GetMaxFeatureIndex(MultipliersFeatures);
				_lastMultiplierLevel = _gameSession.UserInfo.level;
			}
			return _maxMultiplierIdx;
		}

		/// <summary>
		/// Example: Lines [5,10,15,20,25] maps 12 to index 2 (15), 3 to 0, and 30 to 4 through the
		/// clamp.
		/// </summary>
		protected int GetLineIdx(int lines)
		{
			int idx = Array.BinarySearch(Lines, lines);
			if (idx >= 0)
			{
				return idx;
			}
			int insertionPoint = ~idx;
			if (insertionPoint > Lines.Length - 1)
			{
				return Lines.Length - 1;
			}
			return insertionPoint;
		}

		/// <summary>
		/// Returns bets from index 0 through the level-limited maximum inclusive.
		/// </summary>
		public Bet[] GetAvailableBets()
		{
			int maxBetIndex = GetMaxBetIdx();
			var result = new System.Collections.Generic.List<Bet>();
			for (int i = 0; i <= maxBetIndex; i++)
			{
				result.Add(BetsFeatures[i]);
			}
			return result.ToArray();
		}

		/// <summary>
		/// Matches within 0.01 to absorb floating-point error; no match leaves the bet unchanged,
		/// and a match always raises BetChanged.
		/// </summary>
		public void SetBetByValue(double betValue)
		{
			var selectedBet = GetAvailableBets().FirstOrDefault(b => Math.Abs(b.Value - betValue) < 0.01);
			if (selectedBet != null)
				SetBet(selectedBet.Id, true);
		}

		#endregion

        #region Properties

        public Bet[] BetsFeatures { get; protected set; }
        public Multiplier[] MultipliersFeatures { get; protected set; }
        public int[] Lines { get; protected set; }
        public int CurrentBetIndex { get; protected set; }
        public int CurrentMultiplierIndex { get; protected set; }
        public int CurrentLinesIndex { get; protected set; }

        #endregion
    }
}
