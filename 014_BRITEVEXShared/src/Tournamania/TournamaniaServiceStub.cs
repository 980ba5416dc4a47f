/*
 * A placeholder ITournamaniaService that does no real work. Its two events are never raised, and
 * GetContestForGame answers -1 for any game id. WatchContest, ForcePollTasks and GetTournaments
 * each throw InvalidOperationException, so a caller holding this stub must not watch, poll or
 * fetch tournaments through it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.Tournamania.Model;
using BRITEVEX.Shared.Gifts.Model;

namespace BRITEVEX.Shared.Tournamania
{
    public class TournamaniaServiceStub : ITournamaniaService
    {
        public event Action<Tuple<ContestResult[], DateTime>> TournamentsUpdated;

        public event Action<HistoryItemLight> TournamentWon;

        public void WatchContest(ContestInfoModel contest)
        {
            throw new InvalidOperationException();
        }

        public long GetContestForGame(int gameId)
        {
            return -1;
        }

        public void ForcePollTasks()
        {
            throw new InvalidOperationException();
        }

        public Task<Tuple<ContestResult[], DateTime>> GetTournaments(CancellationToken cancellationToken)
        {
            throw new InvalidOperationException();
        }
    }
}
