/*
 * Link kinds numbered 0 to 6 by position, with None first.
 */
namespace BRITEVEX.Shared.Common
{
    public enum LinkType
    {
        None,
        DeepLink,
        DeferredDeeplink,
        Coupon,
        Active,
        Deferred,
        Queued,
    }
}
