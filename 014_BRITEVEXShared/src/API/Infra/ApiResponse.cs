/*
 * Holds the outcome of one API call: its address, the raw HTTP response, and a parsed
 * UniformResponse, a captured exception, or both. Failures are stored instead of thrown.
 * ExceptionDispatchInfo lets EnsureSuccess and GetResult rethrow them later with their original
 * stack trace.
 */
using System;
using System.Runtime.ExceptionServices;
using Core.Http;

namespace BRITEVEX.Shared.API.Infra
{
    public class ApiResponse<T>
    {
        private readonly UniformResponse<T> _result;
        private readonly ExceptionDispatchInfo _exceptionInfo;

        public RpcAddress RpcAddress;
        public readonly HttpResponse<string> HttpResponse;
        public ApiResponse(RpcAddress rpcAddress, HttpResponse<string> httpResponse, UniformResponse<T> result)
        {
            RpcAddress = rpcAddress;
            HttpResponse = httpResponse;
            _result = result;
        }
        public ApiResponse(RpcAddress rpcAddress, HttpResponse<string> httpResponse, UniformResponse<T> result, Exception e)
        {
            RpcAddress = rpcAddress;
            HttpResponse = httpResponse;
            _result = result;
            _exceptionInfo = ExceptionDispatchInfo.Capture(e);
        }
        public ApiResponse(RpcAddress rpcAddress, HttpResponse<string> httpResponse, Exception e)
        {
            RpcAddress = rpcAddress;
            HttpResponse = httpResponse;
            _exceptionInfo = ExceptionDispatchInfo.Capture(e);
        }

        public void EnsureSuccess()
        {
            _exceptionInfo?.Throw();
        }

        /// <summary>
        /// Throws the captured exception if there is one, so a result comes back only when no
        /// failure was recorded.
        /// </summary>
        public UniformResponse<T> GetResult()
        {
            EnsureSuccess();
            return _result;
        }

        /// <summary>
        /// Skips the failure check. The result is null when the response was built with the
        /// constructor that takes only an exception.
        /// </summary>
        public UniformResponse<T> GetResultSafe()
        {
            return _result;
        }
    }
}
