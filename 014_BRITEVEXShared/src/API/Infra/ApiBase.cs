/*
 * Wraps calls to ApiRequestManager so that a failed API call can be retried or repaired before it
 * reaches the caller. Each protected entry point can wrap the call in WithSilentRetry, which
 * repeats it on NoResponseException. It then passes the call to the private MakeRequest or
 * MakeRawRequest, which hold a shared reader lock while the call runs. When an
 * ApiResponseException arises, the first entry in Processors that can handle it runs under the
 * writer lock of the same static lock, and the request is sent once more. Errors that no processor
 * handles and that carry certain codes become client-specific exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core;
using Core.Async;
using Core.Http;
using SF.Common.Logging;
using XLog;

namespace BRITEVEX.Shared.API.Infra
{
    public class ApiBase
    {
        protected readonly ApiRequestManager ApiRequestManager;
        private static readonly Logger Log = LogManager.Default.GetLogger("ApiBase");
        /// <summary>
        /// This lock is static, so every ApiBase instance shares it. A processor running under the
        /// writer lock holds back locked requests from all subclasses, and it first waits for their
        /// read locks to be released.
        /// </summary>
        private static readonly AsyncReaderWriterLock Lock = new AsyncReaderWriterLock();

        public ApiBase(ApiRequestManager apiRequestManager)
        {
            ApiRequestManager = apiRequestManager;
        }

        public IRequestPreprocessor Preprocessor { get; set; }

        /// <summary>
        /// ProcessApiResponseException checks these in order. When this is null, no reader lock is
        /// taken and no ApiResponseException is processed.
        /// </summary>
        public IEnumerable<IExceptionProcessor> Processors { get; set; }

        /// <summary>
        /// requestFunc is invoked inside the lambda, so the request object is built anew for every
        /// attempt, including silent retries and the resend after a processor ran.
        /// </summary>
        protected virtual Task<T> MakeRequest<T>(RpcAddress rpcAddress, Func<object> requestFunc, bool withSilentRetry = false) where T : class
        {
            if (withSilentRetry)
            {
                return MakeRequest(() => WithSilentRetry(rpcAddress, () => ApiRequestManager.MakeRequest<T>(rpcAddress, requestFunc.Invoke())));
            }
            else
            {
                return MakeRequest(() => ApiRequestManager.MakeRequest<T>(rpcAddress, requestFunc.Invoke()));
            }
        }

        /// <summary>
        /// Follows the same path as MakeRequest, but returns the UniformResponse and passes
        /// allowedErrorCodes to ApiRequestManager.MakeSafeRequest. An ApiResponseException it
        /// raises still goes through the processors and the error-code mapping of the private
        /// MakeRequest.
        /// </summary>
        protected Task<UniformResponse<T>> MakeRequestSafe<T>(RpcAddress rpcAddress, Func<object> requestFunc, bool withSilentRetry, params long[] allowedErrorCodes) where T : class
        {
            if (withSilentRetry)
            {
                return MakeRequest(() => WithSilentRetry(rpcAddress, () => ApiRequestManager.MakeSafeRequest<T>(rpcAddress, requestFunc.Invoke(), allowedErrorCodes)));
            }

            return MakeRequest(() => ApiRequestManager.MakeSafeRequest<T>(rpcAddress, requestFunc.Invoke(), allowedErrorCodes));            
        }

        /// <summary>
        /// Unlike MakeRequest, a failure is normally returned inside the ApiResponse rather than
        /// thrown; the private MakeRawRequest decides which.
        /// </summary>
        protected virtual Task<ApiResponse<T>> MakeRawRequest<T>(RpcAddress rpcAddress, Func<object> requestFunc, bool withSilentRetry, bool ignoreErrorCodes) where T : class
        {
            if (withSilentRetry)
            {
                return MakeRawRequest(rpcAddress, () => WithSilentRetry(rpcAddress, () => ApiRequestManager.MakeRawRequest<T>(rpcAddress, requestFunc.Invoke(), ignoreErrorCodes)));
            }
            else
            {
                return MakeRawRequest(rpcAddress, () => ApiRequestManager.MakeRawRequest<T>(rpcAddress, requestFunc.Invoke(), ignoreErrorCodes));
            }
        }
        
        /// <summary>
        /// Example: trialNo becomes 1, the request throws NoResponseException and the retry is
        /// logged; trialNo becomes 2, and a second NoResponseException is rethrown. So
        /// maxNumOfRetries counts total attempts. Any other exception leaves at once.
        /// </summary>
        private async Task<T> WithSilentRetry<T>(RpcAddress rpcAddress, Func<Task<T>> request) where T : class
        {
            var trialNo = 0;
            int maxNumOfRetries = 2;

            while (true)
            {
                try
                {
                    trialNo++;
                    return await request();
                }
                catch (NoResponseException e)
                {
                    if (trialNo == maxNumOfRetries)
                    {
                        throw;
                    }
                    Log.Info(LogCategory.Bet, string.Format("Retrying request to '{0}'", rpcAddress), e);
                }
            }
        }

        private async Task PreprocessRequest()
        {
            if (Preprocessor != null && Preprocessor.ShouldRun())
            {
                using (var writeLock = await Lock.WriterLockAsync())
                {
                    await Preprocessor.Run();
                }
            }
        }

        /// <summary>
        /// Only the first processor whose CanHandle returns true runs. Returning true tells the
        /// caller to resend the request. The writer lock waits for every in-flight request that
        /// holds a read lock, so Process runs while no other locked request is in progress.
        /// </summary>
        private async Task<bool> ProcessApiResponseException(ApiResponseException e)
        {
            if (Processors != null)
            {
                var suitable = Processors.FirstOrDefault(p => p.CanHandle(e));
                if (suitable != null)
                {
                    using (var writeLock = await Lock.WriterLockAsync())
                    {
                        await suitable.Process(e);
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The read lock is taken only when Processors is set. It is released in finally before
        /// processing, so the writer lock in ProcessApiResponseException does not wait on this
        /// call's own read lock. Exceptions other than ApiResponseException propagate unchanged.
        /// </summary>
        private async Task<T> MakeRequest<T>(Func<Task<T>> request) where T : class
        {
            IDisposable readLock = null;
            if (Processors != null)
            {
                readLock = await Lock.ReaderLockAsync();
            }

            ApiResponseException exception;
            try
            {
                var result = await request.Invoke().ConfigureAwait(false);
                return result;
            }
            catch (ApiResponseException e)
            {
                Log.Warn(LogCategory.Bet, "Unable to make request", e);
                exception = e;
            }
            finally
            {
                readLock?.Dispose();
            }

            //Process the exception (if suitable processor is set)
            var processed = await ProcessApiResponseException(exception);
            // The resend runs without the read lock and outside the try block, so a second failure
            // reaches the caller as thrown, with no processing or error-code mapping.
            if (processed)
            {
                //We have managed to process exception successfully. Now we will do request again.
                var processedResult = await request.Invoke().ConfigureAwait(false);
                return processedResult;
            }

            //Try to guess exception type and try to got it processed on client another way
            switch (exception.ErrorCode)
            {
                case -702: /*Client has new version*/
                    throw new ForceUpdateException(exception.Uri);

                case -16: /*Server is under maintenance*/
                    throw new ServerUnderMaintenanceException(exception.Uri);
            }

            // Reached only when no processor handled the error and its code is neither -702 nor
            // -16.
            throw exception;
        }
        
        /// <summary>
        /// EnsureSuccess rethrows an exception captured in the response. An ApiResponseException
        /// goes to the processors as in MakeRequest. Any other exception makes the method return
        /// apiResponse as received, which is null if the request itself threw.
        /// </summary>
        private async Task<ApiResponse<T>> MakeRawRequest<T>(RpcAddress rpcAddress, Func<Task<ApiResponse<T>>> request) where T : class
        {
            ApiResponseException exception = null;

            IDisposable readLock = null;
            if (Processors != null)
            {
                readLock = await Lock.ReaderLockAsync();
            }

            ApiResponse<T> apiResponse = null;
            try
            {
                apiResponse = await request.Invoke().ConfigureAwait(false);
                apiResponse.EnsureSuccess();
                return apiResponse;
            }
            catch (ApiResponseException e)
            {
                Log.Warn(LogCategory.Bet, "Unable to make request", e);
                exception = e;
            }
            catch (Exception)
            {
                return apiResponse;
            }
            finally
            {
                readLock?.Dispose();
            }

            //Process the exception (if suitable processor is set)
            var processed = await ProcessApiResponseException(exception);
            if (processed)
            {
                //We have managed to process exception successfully. Now we will do request again.
                var processedResult = await request.Invoke().ConfigureAwait(false);
                return processedResult;
            }

            // When no processor took the error, the failed response is returned with its captured
            // exception, so callers see the error only through EnsureSuccess or GetResult. The
            // value is null when the request threw the ApiResponseException directly.
            return apiResponse;
        }
    }
}
