/*
 * Sends API calls over HTTP and turns the raw reply into a typed result. Every public entry point
 * funnels into MakeSafeRequestInternal. That method logs the start, sends the request through
 * ExecuteRequest, and lets the address's ServerCommunicator parse the body in ProcessResponse.
 * Parse failures surface as InvalidResponseException and become a BadResponseException, and
 * transport failures become a NoResponseException. Server error codes get an ApiResponseException
 * unless the caller allowed them, and all of these are returned inside an ApiResponse rather than
 * thrown from here.
 */
using System;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Core;
using Core.Http;
using Newtonsoft.Json;
using SF.Common;
using SF.Common.Logging;
using SF.Common.Network;
using SF.Common.Utils;
using BRITEVEX.Shared.Analytics;
using VDS.RPC;
using XLog;

namespace BRITEVEX.Shared.API.Infra
{
    public class ApiRequestManager
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("ApiRequestManager");
        
        /// <summary>
        /// Codes that MakeRequest passes as allowed, so a reply carrying -705 comes back without an
        /// attached exception.
        /// </summary>
        public static readonly long[] IgnorableErrorCodes = { -705L };

        private readonly IDtoFormatter _dtoFormatter;

        private readonly HttpService _httpService;

        private readonly UriResolver _uriResolver;
        
        private readonly RenvatraAnalytics _renvatraAnalytics;
        
        public ApiRequestManager(
            IDtoFormatter dtoFormatter,
            HttpService httpService,
            UriResolver uriResolver,
            RenvatraAnalytics renvatraAnalytics)
        {
            _dtoFormatter = dtoFormatter;
            _httpService = httpService;
            _uriResolver = uriResolver;
            _renvatraAnalytics = renvatraAnalytics;
        }

        /// <summary>
        /// Only Data of the unwrapped result is returned, so the caller never sees the error code;
        /// -705 replies go through the allowed list.
        /// </summary>
        public async Task<T> MakeRequest<T>(RpcAddress rpcAddress, object request)
            where T : class
        {
            var response = await MakeSafeRequestInternal<T>(rpcAddress, request, IgnorableErrorCodes).ConfigureAwait(false);

            return response.GetResult().Data;
        }

        /// <summary>
        /// Callers list the error codes that should come back with no attached exception. For
        /// example, passing -16 returns a -16 reply with IsSuccessful false instead of one carrying
        /// an ApiResponseException.
        /// </summary>
        public async Task<UniformResponse<T>> MakeSafeRequest<T>(RpcAddress rpcAddress, object request, params long[] allowedErrorCodes)
            where T: class
        {
            var response = await MakeSafeRequestInternal<T>(rpcAddress, request, allowedErrorCodes).ConfigureAwait(false);
            return response.GetResult();
        }

        /// <summary>
        /// Returns the ApiResponse without unwrapping it. With ignoreErrorCodes true, every error
        /// code comes back without an attached exception; with false, every error code gets one,
        /// because the allowed list is empty.
        /// </summary>
        public Task<ApiResponse<T>> MakeRawRequest<T>(RpcAddress rpcAddress, object request, bool ignoreErrorCodes)
            where T : class
        {
            return MakeSafeRequestInternal<T>(rpcAddress, request, new long[0], ignoreErrorCodes);
        }

        private async Task<ApiResponse<T>> MakeSafeRequestInternal<T>(RpcAddress rpcAddress, object request, long[] allowedErrorCodes, bool ignoreErrorCodes = false) where T : class
        {
            OnStart(rpcAddress, request);
            
            HttpResponse<string> response = null;
            // Stays empty if the failure happens before the body is read, so the
            // BadResponseException then carries only the message.
            var responseString = "";

            try
            {
                response = await ExecuteRequest(rpcAddress, request).ConfigureAwait(false);

                response.EnsureSuccess();
                responseString = response.GetResult();

                var apiResponse = ProcessResponse<T>(rpcAddress, responseString);

                // Catches a successful parse with no payload. With ExpectNullData false,
                // IsSuccessful true and Data null, the reply is treated as malformed, and the
                // throw lands in the catch below.
                if (!rpcAddress.ExpectNullData && apiResponse.IsSuccessful && apiResponse.Data == null && apiResponse.ErrorCode == 0)
                {
                    throw new InvalidResponseException("Data = (null), but ErrorCode = 0");
                }

                // Runs only for parsed replies, before the success or error branch is chosen.
                OnComplete(rpcAddress, request, response, apiResponse);

                if (apiResponse.IsSuccessful || ignoreErrorCodes)
                {
                    return new ApiResponse<T>(rpcAddress, response, apiResponse);
                }
                
                // Example: with allowed codes { -705 } and ErrorCode -705, IndexOf returns 0, so
                // no exception is attached. ErrorCode -16 gives -1 and falls through to the
                // exception below.
                if (Array.IndexOf(allowedErrorCodes, apiResponse.ErrorCode) != -1)
                {
                    return new ApiResponse<T>(rpcAddress, response, apiResponse);
                }
                
                return new ApiResponse<T>(rpcAddress, response, apiResponse, new ApiResponseException(response.Request.Uri, apiResponse.ErrorCode));
            }
            catch (InvalidResponseException e)
            {
                OnInvalidResponse(rpcAddress, request, response, e);
                // OnInvalidResponse logs first; the raw body is then appended after two newlines
                // so it travels with the exception.
                return new ApiResponse<T>(rpcAddress, response, new BadResponseException(e.Message + Environment.NewLine + Environment.NewLine + responseString));
            }
            catch (Exception e)
            {
                // response may still be null when the send itself failed, hence the
                // null-conditional reads and the false default for IsLocalException.
                return new ApiResponse<T>(rpcAddress, response, new NoResponseException("Http request exception", e, response?.Request.Uri, response?.IsLocalException ?? false, response?.StatusCode));
            }
        }

        /// <summary>
        /// Builds the HTTP request from the resolved URI and the address's method and placement;
        /// the callback configures the client for this call only.
        /// </summary>
        private async Task<HttpResponse<string>> ExecuteRequest(RpcAddress rpcAddress, object request)
        {
            var uri = _uriResolver.Resolve(rpcAddress);

            var http = new HttpRequest(rpcAddress.HttpMethod, uri, request, rpcAddress.RequestPlacement);
            var response = await _httpService.GetStringResponse(http, action: c =>
            {
                // Without UseTimeout, the client's own timeout is left unchanged.
                if (rpcAddress.UseTimeout)
                {
                    c.Timeout = rpcAddress.Timeout;
                }

                if (rpcAddress.HttpMethod == HttpMethod.Get)
                {
                    // GET requests carry the current UTC time as If-Modified-Since.
                    c.DefaultRequestHeaders.IfModifiedSince = DateTime.UtcNow;
                }
            }).ConfigureAwait(false);
            HttpResponseHolder.HoldResponse(response);

            return response;
        }

        /// <summary>
        /// The delegate lets the communicator deserialize the same body as whatever type it asks
        /// for, possibly more than once. If the normal parse throws anything,
        /// InvalidResponseException included, the error shape is tried next. Every failure of that
        /// second attempt leaves this method as InvalidResponseException.
        /// </summary>
        private UniformResponse<T> ProcessResponse<T>(RpcAddress rpcAddress, string responseString)
        {
            try
            {
                return rpcAddress.ServerCommunicator.ProcessResponse<T>(t => Deserialize(t, responseString));
            }
            catch (Exception e)
            {
                Log.Warn(LogCategory.Network, "ServerCommunicator unable to process response", e);

                try
                {
                    return rpcAddress.ServerCommunicator.ProcessErrorResponse<T>(t => Deserialize(t, responseString));
                }
                catch (JsonException e1)
                {
                    throw new InvalidResponseException(e1.Message, e1);
                }
                catch (InvalidResponseException)
                {
                    // Already the expected type, so it is rethrown unchanged with its own message.
                    throw;

                }
                catch (Exception e1)
                {
                    Log.Error(LogCategory.Network, "Unexpected error occured.", e1);
                    throw new InvalidResponseException("Unexpected error occured.", e1);
                }
            }
        }

        /// <summary>
        /// At Trace level the whole request is dumped; otherwise only the method and the request's
        /// type name are logged.
        /// </summary>
        private void OnStart(RpcAddress rpcAddress, object request)
        {
            if (Log.IsEnabled(LogLevel.Trace))
            {
                Log.Trace(LogCategory.Network, "API request to [{0} - {3}]{1}{2}".Fmt(rpcAddress.RpcMethod, Environment.NewLine, ObjectDumper.Dump(request), TryGetCmd(request)));
            }
            else
            {
                Log.Info(LogCategory.Network, "API request to [{0} - {1}]".Fmt(rpcAddress.RpcMethod, TryGetCmd(request)));
            }
        }

        private void OnComplete<T>(RpcAddress rpcAddress, object request, HttpResponse<string> response, UniformResponse<T> apiResponse)
        {
            // Failures are logged at Error level whatever the configured level, with the parsed
            // response dumped.
            if (!apiResponse.IsSuccessful)
            {
                var uri = _uriResolver.Resolve(rpcAddress);
                
                Log.Error(LogCategory.Network, "API response from [{0} - {4}]. FAIL <?in {1}ms?>{2}{3}".Fmt(rpcAddress.RpcMethod, response.ResponseTime, Environment.NewLine, ObjectDumper.Dump(apiResponse), TryGetCmd(request)));
            }
            else if (Log.IsEnabled(LogLevel.Trace))
            {
                Log.Trace(LogCategory.Network, "API response from [{0} - {4}]. OK in {1}ms {2}{3}".Fmt(rpcAddress.RpcMethod, response.ResponseTime, Environment.NewLine, ObjectDumper.Dump(apiResponse), TryGetCmd(request)));
            }
            else
            {
                Log.Info(LogCategory.Network, "API response from [{0} - {2}]. OK in {1}ms".Fmt(rpcAddress.RpcMethod, response.ResponseTime, TryGetCmd(request)));
            }
        }

        /// <summary>
        /// Logs the method, request type, timing, exception message and raw body at Error level.
        /// </summary>
        private void OnInvalidResponse(RpcAddress rpcAddress, object request, HttpResponse<string> response, InvalidResponseException ex)
        {
            var uri = _uriResolver.Resolve(rpcAddress);
            
            var responseString = response.GetResult();

            Log.Error(LogCategory.Network, "Broken API response from [{0} - {1}]. FAIL <?in {2}ms ?>{3}{4}{3}{5}".Fmt(
                rpcAddress.RpcMethod,  TryGetCmd(request), response.ResponseTime, Environment.NewLine, ex.Message, responseString
            ));
        }

        /// <summary>
        /// Both parse delegates in ProcessResponse call this, so all body parsing goes through the
        /// injected formatter.
        /// </summary>
        public object Deserialize(Type t, string responseString)
        {
            return _dtoFormatter.Deserialize(t, responseString);
        }

        /// <summary>
        /// Returns the runtime type name of the request, used as the command label in every log
        /// line.
        /// </summary>
        private static string TryGetCmd(object request)
        {
            return request.GetType().Name;
        }
    }
}
