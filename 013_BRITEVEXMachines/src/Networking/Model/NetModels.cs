/*
 * Plain data classes for the machines networking layer: bet settings, mini-game and scatter
 * results, user status, and the extended spin and start-game responses. SpinResponseEx extends the
 * reels engine SpinResponse with game fields, and StartGameResponseEx extends it further with reel
 * layouts and start-only flags, so a start-game result can be passed wherever a spin result is
 * expected. RawResponse keeps the server object a model was converted from, which ModelExtensions
 * casts back to NRE or ORE types.
 */
using System.Collections.Generic;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.API.Model.Lobby;

namespace BRITEVEX.Machines.Networking.Model
{
	public class Bet
	{
		public int Lines;

		public int BetId;
		public double BetValue;

		public int MultiplierId;
		public int MultiplierValue;
	}

	public class SpinMiniGameWinResponse
	{
		/// <summary>
		/// Server object this result was converted from.
		/// </summary>
		public object RawResponse;

		public double[] PossibleWins;
		public ScatterFeature[] ScatterFeatures;

		public int WinFreeSpinsCount;
		public int WinFreeSpinsMultiplier;
		public bool BonusGameWon;

		public double ProgressivePrizePool;
		public double ProgressiveMultiplier;
		public int TotalFreeSpinCount;

		public int FreeSpinModeId;

		public WinType WinType;
	}

	public class ScatterFeature
	{
		public int Id;
		public int FreeSpins;
		public int BetMultiplier;
		public int FreeSpinsMultiplier;
		public double ProgressiveMultiplier;
		public bool Bonus;
	}

	public class UserStatus
	{
		public int Level;
		public double Balance;
		public double Experience;
		public long NextLevelExperience;
		public long PrevLevelExperience;
		public double PiggyBankBalance;

		public double DonBalance;
	}

	public class SpinResponseEx : SpinResponse
	{
		/// <summary>
		/// Set by providers to the original server response; ModelExtensions casts it back, so it
		/// has to match the concrete NRE or ORE type those casts expect.
		/// </summary>
		public object RawResponse;

		public int TotalFreeSpins;

		public double WinAmount;
		public double FreeSpinsAmount;

		public bool IsMiniBonus;
		public long MinigameId;
		public double MinigamePoolSize;
		public double[] ScatterPayPrizes;
		public int LastScatterChoose;
		public string ScatterType;
		public int FreeSpinsMultiplier;
		public double FreeSpinsBonusWin;
		public double InitialFsWinAmount;
		public int IncreasingFreeSpinMultiplier;

		public int BonusChoosenRoom;
		public int BonusNumber;

		public int RespinCount;

		public object[] RestoredIconsIndexes;

        public bool IsCollapsing;
		public double CollapsingWinAmount;
	    public NreCollapsedIcon[] PreviousCollapsedIcons;
	    public NreProgressiveState[] ProgressiveStates;
	    public NreSuperStacks[] SuperStacks;

	    public GameJackpotDto[] ProgressiveJackpots;

        public Dictionary<string, object> VdsFeatures;

        public Bet Bet;
		public UserStatus UserStatus;
		public bool IsForcedInApp;

	    public WinType WinType;

	    /// <summary>
	    /// Carries multiply-win state when a provider sets it, as OreStartGameResponseProvider does
	    /// from don_object; otherwise null.
	    /// </summary>
	    public MultiplyWinResponse MultiplyWin;

	    public bool RandomWilds;
	    public NreWildIconInfo WildIconInfo;

	    public int TotalGiftFreeSpins;
        public int GiftFreeSpins;

	    public int FreeSpinModeId;
	    public double RandomEventMultiplier;
	}

	public class StartGameResponseEx : SpinResponseEx
	{
		/// <summary>
		/// Reel layouts as lists of columns; OreStartGameResponseProvider fills InitialReels and
		/// SpinedReels.
		/// </summary>
		public List<List<int>> FreeSpinsReels;
		public List<List<int>> InitialReels;
		public List<List<int>> SpinedReels;

		public double ExperienceMultiplier;

		public bool IsReplayBonusDrop;
	}
}
