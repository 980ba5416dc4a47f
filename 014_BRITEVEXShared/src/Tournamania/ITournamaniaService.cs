/*
 * Tracks tournaments: it raises the latest results together with a time, reports wins, watches a
 * contest, looks up a game's contest id and can force a poll.
 */
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.Tournamania.Model;
using System;

namespace BRITEVEX.Shared.Tournamania
{
    public interface ITournamaniaService
    {
        event Action<Tuple<ContestResult[], DateTime>> TournamentsUpdated;
        event Action<HistoryItemLight> TournamentWon;

        void WatchContest(ContestInfoModel contest);

        long GetContestForGame(int gameId);

        void ForcePollTasks();
    }
}
