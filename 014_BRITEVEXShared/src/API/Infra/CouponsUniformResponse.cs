/*
 * Extends UniformResponse<T> with a CollectData record that travels with a coupon result. The
 * constructor that takes only an error code leaves CollectData null.
 */
namespace BRITEVEX.Shared.API.Infra
{
    public class CouponsUniformResponse<T> : UniformResponse<T>
    {
        public CouponsUniformResponse(long errorCode) : base(errorCode)
        {            
        }

        public CouponsUniformResponse(T data, CollectData collectData, long errorCode) : base(data, errorCode)
        {
            CollectData = collectData;
        }

        public CouponsUniformResponse(T data, CollectData collectData) : base(data)
        {
            CollectData = collectData;
        }

        public CollectData CollectData { get; set; }
    }

    /// <summary>
    /// Immutable after construction: the constructor sets all four values once as readonly fields.
    /// </summary>
    public class CollectData
    {
        public readonly long TodayCollected;
        public readonly long SendLimit;
        public readonly long CollectLimit;
        public readonly bool CollectAllAvailable;

        public CollectData(long todayCollected, long sendLimit, long collectLimit, bool collectAllAvailable)
        {
            TodayCollected = todayCollected;
            SendLimit = sendLimit;
            CollectLimit = collectLimit;
            CollectAllAvailable = collectAllAvailable;
        }
    }
}
