/*
 * Reply shapes for the slot game server: starting a game, spinning, the extra spin mini game and
 * bonus game steps, plus the nested pieces they share. NreStartGameResponse and NreSpinResponse
 * both carry an NreSpinResult, an NreUserStatus and an NreUserLevel, so balance, experience and
 * level data arrive in the same form after each call. CommonResponse holds bonus state, is
 * inherited by NreBonusGameResponse and nests itself through bonus_step_history. Two of its
 * members are read and written through DictionaryConverter instead of default Newtonsoft.Json
 * handling. The only request here, NreBonusGameActionRequestObject, adds bonusUniqueId, choose and
 * additionalParams to NreRequestObject.
 */
using Newtonsoft.Json;
using BRITEVEX.Shared.API.Model.GameNRE.Converters;

namespace BRITEVEX.Shared.API.Model.GameNRE
{
    /// <summary>
    /// Bonus game state; because bonus_step_history is an array of CommonResponse, one reply can
    /// embed earlier steps, and each of those can hold a history of its own.
    /// </summary>
    public class CommonResponse
    {
        public string bonusState;
        public int bonusStateInt;
        public long bonusUniqueId;
        public int userSelection;
        public int bonusMaxLevel;
        public int bonusRound;
        public double amount;
        public int failsCount;
        public double levelAmount;
        public double totalbet;
        public double totalWin;
        public int multiplayer;
        public double bonusWinSum;
        public int bonusFinishType;
        public int jackpot;
        public int bonusLevel;
        public BonusPrize[] bonusPrizes;
        public bool replayBonusAvailable;
        public string winType;
        public int winningSet;

        public bool IsOld { get; set; }

        public int[] icons { get; set; }
        public int[] values { get; set; }
        public int[] wilds { get; set; }
        /// <summary>
        /// Typed as object[], so each entry's shape is left to whoever reads it.
        /// </summary>
        public object[] additionalIcons { get; set; }

        /// <summary>
        /// DictionaryConverter replaces the default Newtonsoft.Json handling for this member in
        /// both directions, so any change to its declared type must stay compatible with that
        /// converter.
        /// </summary>
        [JsonConverter(typeof(DictionaryConverter))]
        public object[] zIcons { get; set; }

        /// <summary>
        /// Uses the same converter as zIcons, here on a string-keyed dictionary of untyped values.
        /// </summary>
        [JsonConverter(typeof(DictionaryConverter))]
        public System.Collections.Generic.Dictionary<string, object> additionalValues { get; set; }

        public int[] userChoices { get; set; }
        public CommonResponse[] bonus_step_history { get; set; }

        /// <summary>
        /// Jagged array, so each inner array can have its own length.
        /// </summary>
        public int[][] savedDataByLevels { get; set; }
        public int[] winTypes { get; set; }
        public string addInfo { get; set; }
    }

    /// <summary>
    /// Pairs a prize kind, given as a string, with a double value.
    /// </summary>
    public class BonusPrize
    {
        public string type { get; set; }
        public double value { get; set; }
    }

    public class NreScatterFeature
    {
        public int id;
        public int freeSpins;
        public int betMultiplier;
        public int freeSpinsMultiplier;
        public double progressiveMultiplier;
        public bool bonus;
    }

    public class NreSuperStacks
    {
        public int leadIconId;
        public int multiplier;
        public int[] positions;
    }

    public class NreWildIconInfo
    {
        public int wildIconQuantity;
        public int[] wildIds;
        public int[] wildDrawsPerCard;
    }

    public class NreBet
    {
        public int id;
        public double value;
        public int levelId;
    }

    /// <summary>
    /// bonusUniqueId is a long, the same type as CommonResponse.bonusUniqueId, so the id from a
    /// bonus reply can be sent back here unchanged.
    /// </summary>
    public class NreBonusGameActionRequestObject : Model.Game.NreRequestObject
    {
        public long bonusUniqueId;
        public int choose;
        public string additionalParams;
    }

    /// <summary>
    /// Adds player status, level and a block of flags to the inherited bonus state; that block,
    /// from isForcedInApp to needToRestoreReplayBonus, also appears in the mini game, spin and
    /// start game replies.
    /// </summary>
    public class NreBonusGameResponse : CommonResponse
    {
        public int bonusRoundType;
        public bool bonusMiniGameAvailable;
        public string bonusType;
        public NreUserStatus userStatus;
        public NreUserLevel userLevel;
        public bool isForcedInApp;
        public bool isDONEnabled;
        public bool isUserDON;
        public bool bonusGameCompleted;
        public bool replayBonus;
        public bool biggerCoinPackageUnlocked;
        public double experienceMultiplier;
        public bool needToRestoreReplayBonus;
    }

    public class NreCheckpoint
    {
        public int coordinate;
        public string value;
        public string winType;
    }

    public class NreCollapsedIcon
    {
        public int id;
        public int pos;
        public int positionOnReel;
        public int positionOnGameField;
    }

    public class NreGameFeature
    {
        public int id;
        public double value;
        public int levelId;
        public int levelDisable;
        public string type;
    }

    public class NrePayTable
    {
        public int id;
        public int type;
        public string name;

        public int[] prizes { get; set; }
    }
    
    public class NreProgressiveState
    {
        public int id;
        public int currentProgress;
        public int progressiveSize;
        public double coinsPrizePool;
        public bool isActive;
        public double betValue;
        public double betMultiplierValue;
        public int linesCount;

        public NreCheckpoint[] checkpoints { get; set; }
    }

    //Extra spin minigame response
    //extra spin mini game win of minigame
    public class NreSpinMiniGameWinResponse
    {
        public double[] possibleWins;
        /// <summary>
        /// fatures is the member name as declared; without a JsonProperty attribute Newtonsoft.Json
        /// binds it by this exact name, so renaming it changes which JSON key is read.
        /// </summary>
        public NreScatterFeature[] fatures;
        public NreUserStatus userStatus;
        public NreUserLevel userLevel;
        public bool isForcedInApp;
        public bool isDONEnabled;
        public bool isUserDON;
        public int bonusLevel;
        public double bonusWinSum;
        public bool bonusGameCompleted;
        public bool replayBonus;
        public string winType;
        public bool biggerCoinPackageUnlocked;
        public double experienceMultiplier;
        public bool needToRestoreReplayBonus;
        public bool bonusGameWon;
        public int winFreeSpinsCount;
        public int winFreeSpinsMultiplier;
        public double progressivePrizePool;
        public double progressiveMultiplier;
        public int totalFreeSpinCount;
        public int freeSpinModeId;
    }

    //спин игры
    public class NreSpinResponse
    {
        /// <summary>
        /// spinResult holds the spin outcome, while the members around it repeat the status, level
        /// and flag block that the other replies carry.
        /// </summary>
        public NreSpinResult spinResult;
        public NreUserStatus userStatus;
        public NreUserLevel userLevel;
        public bool isForcedInApp;
        public bool isDONEnabled;
        public bool isUserDON;
        public int bonusLevel;
        public double bonusWinSum;
        public bool bonusGameCompleted;
        public bool replayBonus;
        public string winType;
        public bool biggerCoinPackageUnlocked;
        public double experienceMultiplier;
        public bool needToRestoreReplayBonus;
        public NreSpinRewards rewards;
    }

    /// <summary>
    /// One spin's outcome; the same type also arrives as NreStartGameResponse.lastSpinResult, so a
    /// single reader can handle both.
    /// </summary>
    public class NreSpinResult
    {
        public double winAmount;
        public int totalFreeSpins;
        public int bonusChoosenRoom;
        public double freeSpinsAmount;
        public int freeSpins;
        public int newFreeSpinsCount;
        public int giftFreeSpins;
        public int freeSpinsMultiplier;
        public int regularSpinsMultiplier;
        public double freeSpinsBonusWin;
        public int lastScatterChoose;
        public double giftFreeSpinsWin;
        public double freeSpinsDuringGiftFreeSpinsWin;
        public int freeSpinsDuringGiftFreeSpinsCount;
        public int previousTotalGiftSpins;
        public int linesCount;
        public bool bonus;
        public bool scatter;
        public bool randomFreeSpins;
        public NreWinLine[] winLines { get; set; }
        /// <summary>
        /// Jagged, so each reel's array can have its own length.
        /// </summary>
        public int[][] viewReels { get; set; }
        public object[] restoredIconsIndexes { get; set; }
        public NreBet bet;
        public string scatterType;
        public NreCollapsedIcon[] previousCollapsedIcons { get; set; }
        public bool nextSpinWillBeGift;
        public int newGiftFreeSpins;
        public bool randomWilds;
        public int increasingFreeSpinMultiplier;
        public NreProgressiveState[] progressiveStates { get; set; }
        public NreBet betMultiplier;
        public int minigameId;
        public double minigamePoolSize;
        public int reSpinCount;
        public bool collapsing;
        public double collapsingWinAmount;
        public double initialFsWinAmount;
        public NreWildIconInfo wildIconInfo { get; set; }
        public NreSuperStacks[] superStacks { get; set; }
        public int freeSpinModeId;
        /// <summary>
        /// Reuses the lobby's GameJackpotDto, so any change to that type also changes the shape of
        /// this reply.
        /// </summary>
        public Model.Lobby.GameJackpotDto[] progressiveJackpots { get; set; }
        public double randomEventMultiplier;
        
        /// <summary>
        /// Has no converter attribute, unlike CommonResponse.additionalValues, so Newtonsoft.Json
        /// fills the values with its default types for untyped data, such as JObject, JArray or
        /// primitives.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> vdsFeatures { get; set; }
    }

    /// <summary>
    /// Carries two separate reel sets, reelsToSpin and freeSpinsReelsToSpin, with the pay table and
    /// game features for the session.
    /// </summary>
    public class NreStartGameResponse
    {
        public int linesCount;
        public int[][] reelsToSpin { get; set; }
        public int[][] freeSpinsReelsToSpin { get; set; }
        public NreSpinResult lastSpinResult;
        public NreGameFeature[] gameFeatures { get; set; }
        public NrePayTable[] payTable { get; set; }
        public int expandingWildIconId;
        public int subBonusGameId;
        public bool isReplayBonusDrop;
        public NreUserStatus userStatus;
        public NreUserLevel userLevel;
        public bool isForcedInApp;
        public bool isDONEnabled;
        public bool isUserDON;
        public int bonusLevel;
        public double bonusWinSum;
        public bool bonusGameCompleted;
        public bool replayBonus;
        public bool biggerCoinPackageUnlocked;
        /// <summary>
        /// Nullable here, unlike the plain double in the other replies, so a missing value stays
        /// null instead of becoming 0.
        /// </summary>
        public double? experienceMultiplier;
        public bool needToRestoreReplayBonus;
    }

    public class NreUserLevel
    {
        public int level;
        public bool levelUp;
        public double nextLevelReward;
        /// <summary>
        /// The experience thresholds are long, while NreUserStatus.experience is a double, so any
        /// comparison between them mixes the two types.
        /// </summary>
        public long nextLevelExperience;
        public long prevLevelExperience;
        public double prevLevelReward;
        public double coinsGiftAmount;
        public int specialBonusAmount;
    }
    
    public class NreUserStatus
    {
        public double balanceInCoins;
        public double balanceInDiamonds;
        public double experience;
        public double piggyBankBalance;
    }
    
    /// <summary>
    /// One paying line, identified by lineId, with the matched icons and their count and the bool
    /// markers of special kinds.
    /// </summary>
    public class NreWinLine
    {
        public double winAmount;
        public bool bonus;
        public bool wild;
        public bool scatter;
        public bool progressive;
        public int lineId;
        public int iconsCountInRow;
        public int[] icons { get; set; }
    }

    public class NreSpinRewards
    {
        public double trSocialPointsForLevelUp;
        public double rewardCointAmount;
    }
}
