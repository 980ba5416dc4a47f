/*
 * Data shapes for the contest feature. Request classes inherit authentication from
 * AuthenticatedRequestBase and add filter, limit and flag fields. Response classes expose public
 * members that hold the reply. Several requests hold a readonly cmd that is initialized inline, so
 * every instance of that class names the same command and callers cannot change it. Responses
 * nest: ContestInfoResponse wraps a ClientContestInfoDto and arrays of UserInfoDto, ContestResult
 * wraps a ContestListEntity, and the two winnings responses list HistoryItemLight or the richer
 * HistoryItem. None of the classes has logic, so their member names and types are the whole
 * contract.
 */
using System.Collections.Generic;
using BRITEVEX.Shared.API.Infra;

namespace BRITEVEX.Shared.API.Model.Contest
{
    #region Requests

    public class GetNextContestCountdownRequest : AuthenticatedRequestBase
    {
        public int gameTypeId;
        public int gameSubTypeId;
    }

    public class GetContestsInfoRequest : AuthenticatedRequestBase
    {
        public bool showOtherContests; //Flag to indicate if it needed to return contest info only for specified contestId (currently running) or for all available contests
        public bool showContestInfo; // Flag to indicate if it needed to send some info lile (total users count/high scores/etc)
        public bool includeTargetScores;
        public bool includePrizesDistribution;
        /// <summary>
        /// A long, the same type as contestInstanceId in HistoryItemLight and Id in
        /// ContestInfoResponse, so ids read from one reply can be passed back here without
        /// conversion.
        /// </summary>
        public long contestInstanceId;
        public string user_sn_id;//															- SNid
        public string userId;
        public int gameTypeId; //															-Gametype for filtering
        public int gameSubTypeId; //														- Sub Gametype for filtering
        public int userLevel; //															- requesting user level
        public int nextUsersLimit; //														- next users limit
        public int highScoresLimit;
    }

    public class GetContestsListRequest : AuthenticatedRequestBase
    {
        public int userLevel;
        /// <summary>
        /// Declared as a single int, unlike the int[] sub type arrays in the responses, so only one
        /// value fits as the field stands.
        /// </summary>
        public int gameTypeIds;
        public string user_sn_id;
        public string userId;
        public bool includeClosed;
    }

    public class GetTournamaniaSettingsRequest : AuthenticatedRequestBase
    {
        public string userId;

        /// <summary>
        /// Readonly and set inline, so every request of this class carries the same command name,
        /// and no caller can alter it per instance.
        /// </summary>
        public readonly string cmd = "get_contests_settings.do";
    }

    public class GetWinningsHistoryFromRequest : AuthenticatedRequestBase
    {
        public string userId;
        /// <summary>
        /// A long, so a millisecond timestamp fits; it is the same type as contestEndTs in
        /// HistoryItemLight.
        /// </summary>
        public long historySinceTsInMillis;
        public readonly string cmd = "get_winnings_history_light.do";
    }

    public class GetWinningsHistoryRequest : AuthenticatedRequestBase
    {
        public string userId;
        /// <summary>
        /// Differs from the light history request in its command name and in lacking
        /// historySinceTsInMillis.
        /// </summary>
        public readonly string cmd = "get_winnings_history.do";
    }

    #endregion

    #region Responses

    public class ContestCountdownResponse
    {
        public int secondsToStart;
    }

    /// <summary>
    /// Summary of one contest; gameSubtypeId is an array, so one contest can list several sub
    /// types, the same shape ContestListEntity uses.
    /// </summary>
    public class ClientContestInfoDto
    {
        public int rangeFrom;
        public int rangeTo;
        public int ttf;
        public int totalPlayersCount;
        public int passedEligibilityThreshold;

        public double jackpot;
        public double eligibilityTh;
        public double sortTh;

        public int duration;
        public string name;

        public int[] gameSubtypeId;

        public int usersInSortedTh;

        public int prizeDistributionSize;
        public bool tournament;
    }

    public class ContestInfoResponse
    {
        public ClientContestInfoDto clientContestInfoDto;
        public UserInfoDto userInfoDto;
        /// <summary>
        /// The three neighbour lists reuse UserInfoDto, so each entry carries the same rank, value,
        /// level and prize members as the requesting user's own entry.
        /// </summary>
        public UserInfoDto[] highScores;
        public UserInfoDto[] nextUsers;
        public UserInfoDto[] prevUsers;
        public double[] prizesDistribution;

        public bool userInContest;
        public long Id;
    }

    /// <summary>
    /// One row of a contest list; unlike ClientContestInfoDto it also carries fromLevel and toLevel
    /// bounds, a status, a type and a maxPlayers cap.
    /// </summary>
    public class ContestListEntity
    {
        public int ttf;
        public int status;
        public int type;
        public int totalPlayersCount;
        public int subContestId;
        public int[] gameSubtypeId;
        public int gameTypeId;
        public int duration;
        public double jackpot;
        public int fromLevel;
        public int toLevel;
        public string name;
        public int maxPlayers;
        public int usersInSortedTh;
        public bool tournament;

        public int passedElTh;
    }
    
    public class ContestResult
    {
        public ContestListEntity contestListEntity;
        public int rank;
        public double prize;
        /// <summary>
        /// Typed as object, so its contents stay untyped and callers must inspect or cast them.
        /// </summary>
        public object value;
    }

    public class ContestWinningResponse
    {
        public List<HistoryItemLight> historyItemsLight { get; set; }
        public long userId;
    }

    public class ContestWinningsResponse
    {
        public double totalPrizeWon;
        public int totalContestWon;
        public long userId;
        public List<HistoryItem> historyItems { get; set; }
    }

    public class GetTournamaniaSettingsResponse
    {
        public bool availableInSa;
    }

    /// <summary>
    /// Extends HistoryItemLight with gameSubType, so a full history entry can stand wherever a
    /// light one is expected.
    /// </summary>
    public class HistoryItem : HistoryItemLight
    {
        public int[] gameSubType { get; set; }
    }

    public class HistoryItemLight
    {
        public long contestInstanceId;
        public int rank;
        public double amount;
        public long contestEndTs;
        public string contestName;
        public int totalPlayersCount;
    }

    public class UserInfoDto
    {
        public string firstName;
        public string userSnId;
        public double value;
        public int rank;
        public int level;
        public int deltaLevel;
        public double deltaXp;
        public double userPrize;
        /// <summary>
        /// Nullable, so an absent image index stays null instead of defaulting to 0.
        /// </summary>
        public int? saImageIndex;
    }
    #endregion
}
