/*
 * Pairs an error code with a factory that turns an ApiResponseException into the exception TryWrap
 * throws for that code.
 */
using System;

namespace BRITEVEX.Shared.API.Infra
{
    public class ExPair
    {
        public int Code { get; private set; }
        
        public Func<ApiResponseException, ApiResponseException> ExceptionFunc { get; private set; }

        public ExPair(int code, Func<ApiResponseException, ApiResponseException> exceptionFunc)
        {
            Code = code;
            ExceptionFunc = exceptionFunc;
        }
    }
}
