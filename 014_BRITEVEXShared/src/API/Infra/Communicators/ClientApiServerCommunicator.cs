/*
 * Parses client API replies whose envelope holds result plus two code fields, with resultCode
 * taking precedence over code.
 */
using System;
using BRITEVEX.Shared.API.Model;

namespace BRITEVEX.Shared.API.Infra.Communicators
{
    class ClientApiServerCommunicator : ServerCommunicator
    {
        public override UniformResponse<T> ProcessResponse<T>(Func<Type, object> responseDataDelegate)
        {
            var response = (ClientApiServerResponseDto<T>) responseDataDelegate(typeof (ClientApiServerResponseDto<T>));

            // A non-zero resultCode wins. For example, resultCode 0 and code 7 gives 7, while
            // resultCode 3 and code 7 gives 3.
            var errorCode = response.resultCode != 0L ? response.resultCode : response.code;

            if (errorCode != 0)
            {
                // The failure keeps any result the server sent.
                return new UniformResponse<T>(response.result, errorCode);
            }

            return new UniformResponse<T>(response.result);
        }

        public override UniformResponse<T> ProcessErrorResponse<T>(Func<Type, object> responseDataDelegate)
        {
            var response = (ClientApiServerErrorResponseDto<T>) responseDataDelegate(typeof (ClientApiServerErrorResponseDto<T>));
            if (response == null)
            {
                // ApiRequestManager's fallback handler wraps this plain Exception into an
                // InvalidResponseException.
                throw new Exception("Empty response");
            }

            var errorCode = response.resultCode != 0L ? response.resultCode : response.code;
            if (errorCode != 0)
            {
                return new UniformResponse<T>(errorCode);
            }

            throw new InvalidResponseException("Response couldn't be deserialized and error code == 0");
        }
    }
}
