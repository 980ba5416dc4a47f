/*
 * Contest calls: list contests together with a DateTime, get details of one instance, read
 * winnings history in full or since a given time, and fetch settings and the next countdown, plus
 * a maintenance flag with a change event.
 */
using System;
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Model.Contest;

namespace BRITEVEX.Shared.API
{
	public interface IContestApi
    {
        bool IsMaintenance { get; }

        event Action<bool> ServerMaintenanceChanged;

        Task<Tuple<ContestResult[], DateTime>> GetContestsList();
        /// <summary>
        /// highScoresLimit defaults to 3, and withPrizes and withHighscores both default to true
        /// when not passed.
        /// </summary>
        Task<ContestInfoResponse> GetContestsInfo(long instanceId, int gameSubTypeId, int nextUsersLimit, int highScoresLimit = 3, bool withPrizes = true, bool withHighscores = true);

        Task<ContestWinningsResponse> GetWinningsHistory();
        Task<ContestWinningResponse> GetWinningsHistorySince(long time);

        Task<GetTournamaniaSettingsResponse> GetTournamaniaSettings();
        Task<ContestCountdownResponse> GetNextContestCountdown(int gameSubTypeId);
    }
}
