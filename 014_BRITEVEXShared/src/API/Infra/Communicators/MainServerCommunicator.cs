/*
 * Parses main server replies, which come in two shapes. Most wrap the payload in a
 * result-plus-service envelope. For types implementing IPlainResponse, the body is the payload
 * itself and carries its service message.
 */
using System;
using Autofac;
using BRITEVEX.Shared.API.Model;

namespace BRITEVEX.Shared.API.Infra.Communicators
{
    class MainServerCommunicator : ServerCommunicator
    {
        public override UniformResponse<T> ProcessResponse<T>(Func<Type, object> responseDataDelegate)
        {
            SlotsServerResponseDto<T> response;
            // Plain-response types are read directly and then placed into an envelope, so the
            // checks below treat both shapes alike.
            if (typeof (T).IsAssignableTo<IPlainResponse>())
            {
                response = new SlotsServerResponseDto<T>
                {
                    result = (T) responseDataDelegate(typeof (T))
                };

                var plainResponse = response.result as IPlainResponse;
                if (plainResponse != null)
                {
                    response.service = plainResponse.ServiceMessage;
                }
            }
            else
            {
                response = (SlotsServerResponseDto<T>) responseDataDelegate(typeof (SlotsServerResponseDto<T>));
            }

            // ApiRequestManager catches this exception and retries the body with
            // ProcessErrorResponse.
            if (response.result == null && response.service == null)
            {
                throw new InvalidResponseException("Both result and service are null. Probably response is incorrectly formed");
            }

            // service.errorCode is preferred, falling back to service.code, and no service means
            // 0. Example: errorCode 0 and code -16 gives -16.
            var errorCode = response.service != null
                ? response.service.errorCode != 0 ? response.service.errorCode : response.service.code
                : 0;

            if (errorCode != 0)
            {
                return new UniformResponse<T>(response.result, errorCode);
            }

            return new UniformResponse<T>(response.result);
        }

        public override UniformResponse<T> ProcessErrorResponse<T>(Func<Type, object> responseDataDelegate)
        {
            var response = (SlotsServerErrorResponseDto<T>) responseDataDelegate(typeof (SlotsServerErrorResponseDto<T>));
            // The error shape needs either a service message or a top-level code.
            if (response == null || (response.service == null && !response.code.HasValue))
            {
                throw new InvalidResponseException("Both result and service and code are null. Probably response is incorrectly formed");
            }

            // Here only service.code is read, and a service message outranks the top-level code.
            // Example: service null and code -702 gives -702.
            var errorCode = response.service != null
                ? response.service.code
                : response.code.Value;
            if (errorCode != 0)
            {
                return new UniformResponse<T>(errorCode);
            }

            throw new InvalidResponseException("Response couldn't be deserialized and error code == 0");
        }
    }
}
