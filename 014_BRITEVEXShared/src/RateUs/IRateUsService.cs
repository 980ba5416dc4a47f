/*
 * Rate-us triggers. Each win hook and the lobby-return hook returns the RateUsReason a prompt may
 * show for, and RateUs records a WaitMode.
 */
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Model.Contest;

namespace BRITEVEX.Shared.RateUs
{
    public enum RateUsReason
    {
        None,
        BigWins,
        BonanzaWins,
        BigWinsAndBonanzaWins,
        TournamentsWins,
        SpinOfFortune,
        BackToLobbyBalance,
        UserDidChoice,
        Ignored,
        RateUsOpenedWithCoupon,
    }

    /// <summary>
    /// This is not the LikeUs WaitMode: ForNewDate is 3 here but 2 there, so convert between the
    /// two by name, never by cast.
    /// </summary>
    public enum WaitMode
    {
        None,
        ForEver,
        ForNewVersion,
        ForNewDate,
        End = ForEver,
        End_ButRetryLater = ForNewVersion,
        End_ButMayRetry = ForNewDate
    }

    public interface IRateUsService
    {
        Task<RateUsReason> BigWin();

        Task<RateUsReason> BonanzaWin();

        Task<RateUsReason> TournamentsWin(HistoryItemLight winInfo);

        Task<RateUsReason> SpinOfFortuneWin();

        Task<RateUsReason> BackToLobby();

        void StartGame();

        Task<RateUsReason> CanShowRateUs();

        void RateUs(WaitMode mode);

    }
}
