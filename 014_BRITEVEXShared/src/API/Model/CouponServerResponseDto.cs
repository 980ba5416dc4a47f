/*
 * Coupon reply envelope: the payload, an optional code, and the counters copied into CollectData.
 */
namespace BRITEVEX.Shared.API.Model
{
    public class CouponServerResponseDto<T>
    {
        public T result;
        public long? code;
        public long todayCollected;
        public long sendLimit;
        public long collectLimit;
        public bool collectAllAvailable;
    }
}
