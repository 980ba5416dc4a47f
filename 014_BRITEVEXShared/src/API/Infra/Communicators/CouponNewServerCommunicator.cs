/*
 * Parses replies of the newer coupon server, whose success body is the payload itself and whose
 * error body is a code with a message.
 */
using System;
using Newtonsoft.Json;
using SF.Common.Logging;
using BRITEVEX.Shared.API.Model;
using XLog;

namespace BRITEVEX.Shared.API.Infra.Communicators
{
    class CouponNewServerCommunicator : ServerCommunicator
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("CouponNewServerCommunicator");

        public override UniformResponse<T> ProcessResponse<T>(Func<Type, object> responseDataDelegate)
        {
            // The body is deserialized twice: first as T, then as the error shape, to see whether
            // it carries a code.
            var response = (T) responseDataDelegate(typeof (T));

            try
            {
                var couponErrorResponse = (CouponNewServerErrorResponseDto) responseDataDelegate(typeof (CouponNewServerErrorResponseDto));

                // Only a present, non-zero code makes the reply a failure, and then the payload is
                // dropped. An absent code or 0 returns the T parsed above as a success.
                if (couponErrorResponse.code.HasValue && couponErrorResponse.code.Value != 0L)
                {
                    return new UniformResponse<T>(couponErrorResponse.code.Value);
                }
            }
            catch (JsonException e)
            {
                // A JSON error while reading the error shape is logged at Info level and ignored,
                // so the reply counts as successful.
                Log.Info(LogCategory.Network, "Unexpected error occured.", e);
            }

            return new UniformResponse<T>(response);
        }

        public override UniformResponse<T> ProcessErrorResponse<T>(Func<Type, object> responseDataDelegate)
        {
            var response = (CouponNewServerErrorResponseDto) responseDataDelegate(typeof (CouponNewServerErrorResponseDto));

            if (response.code.HasValue && response.code.Value != 0L)
            {
                return new UniformResponse<T>(response.code.Value);
            }

            throw new InvalidResponseException("Response couldn't be deserialized and error code == 0");
        }
    }
}
