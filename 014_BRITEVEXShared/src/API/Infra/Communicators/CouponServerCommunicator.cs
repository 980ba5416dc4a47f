/*
 * Parses coupon server replies whose envelope carries the result, an optional code and collection
 * counters.
 */
using System;
using BRITEVEX.Shared.API.Model;

namespace BRITEVEX.Shared.API.Infra.Communicators
{
    class CouponServerCommunicator : ServerCommunicator
    {
        public override UniformResponse<T> ProcessResponse<T>(Func<Type, object> responseDataDelegate)
        {
            var response = (CouponServerResponseDto<T>) responseDataDelegate(typeof (CouponServerResponseDto<T>));

            // A present, non-zero code yields a failure without data, even if a result was sent.
            if (response.code.HasValue && response.code.Value != 0L)
            {
                return new UniformResponse<T>(response.code.Value);
            }
            // Success returns the CouponsUniformResponse subtype, packing todayCollected,
            // sendLimit, collectLimit and collectAllAvailable into CollectData in that order.
            return new CouponsUniformResponse<T>(response.result, new CollectData(
                response.todayCollected,
                response.sendLimit,
                response.collectLimit,
                response.collectAllAvailable));
        }

        public override UniformResponse<T> ProcessErrorResponse<T>(Func<Type, object> responseDataDelegate)
        {
            var response = (CouponServerErrorResponseDto<T>) responseDataDelegate(typeof (CouponServerErrorResponseDto<T>));

            // A missing code or 0 means the error shape explains nothing, so the reply is treated
            // as malformed.
            if (response.code.HasValue && response.code.Value != 0L)
            {
                return new UniformResponse<T>(response.code.Value);
            }

            throw new InvalidResponseException("Response couldn't be deserialized and error code == 0");
        }
    }
}
