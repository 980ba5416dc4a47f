/*
 * Rate-us states numbered 0 to 4; Available is an alias of Ready.
 */
namespace BRITEVEX.Shared.API.Model.Lobby
{
    public enum RateUsStatusStatus
    {
        Never,
        WaitingForUpdate,
        CollectIntervalNotExpired,
        NotAvailable,
        Ready,
        Available = Ready
    }
}
