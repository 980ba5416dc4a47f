/*
 * Like-us checks for moments such as a tournament win, a fortune win, a return to the lobby or the
 * gifts page, each giving a LikeUsReason asynchronously, plus StartGame and Wait.
 */
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Model.Contest;

namespace BRITEVEX.Shared.LikeUs
{
    public interface ILikeUsService
    {
        Task<LikeUsReason> TournamentsWin(HistoryItemLight winInfo);

        Task<LikeUsReason> SpinOfFortuneWin();

        Task<LikeUsReason> BackToLobby();

        Task<LikeUsReason> GiftsCollectPage();

        void StartGame();

        Task<LikeUsReason> CanShowLikeUs();

        void Wait(WaitMode mode);
    }
}
