/*
 * Wait modes. ButRateUs is an alias of ForNewDate (2), and Forever is an alias of ForEver (1).
 */
namespace BRITEVEX.Shared.LikeUs
{
    public enum WaitMode
    {
        None = 0,
        ForEver,
        ForNewDate,
        ButRateUs = ForNewDate,
        Forever = ForEver
    }
}
