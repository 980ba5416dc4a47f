/*
 * Implements IRateUsService as a no-op. Every query returns an already completed task carrying
 * RateUsReason.None, and RateUs and StartGame do nothing. Callers awaiting any of these get the
 * answer at once and never receive a reason to show the prompt.
 */
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Model.Contest;

namespace BRITEVEX.Shared.RateUs
{
    public class RateUsServiceStub : IRateUsService
    {
        public Task<RateUsReason> BigWin()
        {
            return Task.FromResult(RateUsReason.None);
        }

        public Task<RateUsReason> BonanzaWin()
        {
            return Task.FromResult(RateUsReason.None);
        }

        public Task<RateUsReason> BigOrBonanzaWin()
        {
            return Task.FromResult(RateUsReason.None);
        }

        public Task<RateUsReason> SpinOfFortuneWin()
        {
            return Task.FromResult(RateUsReason.None);
        }

        /// <summary>
        /// winInfo is ignored, like every other input here.
        /// </summary>
        public Task<RateUsReason> TournamentsWin(HistoryItemLight winInfo)
        {
            return Task.FromResult(RateUsReason.None);
        }

        public Task<RateUsReason> CanShowRateUs()
        {
            return Task.FromResult(RateUsReason.None);
        }

        public void RateUs(WaitMode mode)
        {
        }

        public void StartGame()
        {
        }

        public Task<RateUsReason> BackToLobby()
        {
            return Task.FromResult(RateUsReason.None);
        }
    }
}
