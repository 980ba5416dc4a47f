/*
 * A no-op ILikeUsService: every query completes at once with LikeUsReason.None, and StartGame and
 * Wait do nothing, so callers never receive a like-us reason.
 */
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Model.Contest;

namespace BRITEVEX.Shared.LikeUs
{
    public class LikeUsServiceStub : ILikeUsService
    {
        public Task<LikeUsReason> TournamentsWin(HistoryItemLight winInfo)
        {
            // Task.FromResult returns an already completed task, so awaiting callers carry on
            // without suspending.
            return Task.FromResult(LikeUsReason.None);
        }

        public Task<LikeUsReason> SpinOfFortuneWin()
        {
            return Task.FromResult(LikeUsReason.None);
        }

        public Task<LikeUsReason> BackToLobby()
        {
            return Task.FromResult(LikeUsReason.None);
        }

        public Task<LikeUsReason> GiftsCollectPage()
        {
            return Task.FromResult(LikeUsReason.None);
        }

        public void StartGame()
        {
        }

        public Task<LikeUsReason> CanShowLikeUs()
        {
            return Task.FromResult(LikeUsReason.None);
        }

        public void Wait(WaitMode mode)
        {
        }
    }
}
