/*
 * Completes a task from a plain Graph request and converts Graph errors and platform exceptions
 * into the app's exception types. The callback asks GetExceptionFromResponse for an exception and
 * fails the task with it, or else completes with the response. A null result means the response
 * had no error.
 */
using System;
using System.Threading.Tasks;
using Facebook.Common.Exceptions;
using Xamarin.Facebook;

namespace Facebook.XA.Callbacks
{
	public class GraphResponseCallback : Java.Lang.Object, GraphRequest.ICallback, IFacebookCallback<GraphResponse>
	{
		readonly TaskCompletionSource<GraphResponse> _tcs = new TaskCompletionSource<GraphResponse>();
	    
		public void OnCompleted(GraphResponse response)
		{
			var exception = response.GetExceptionFromResponse();
			if (exception != null)
			{
				_tcs.SetException(exception);
			}
			else
			{
				_tcs.SetResult(response);
			}
		}

		public Task<GraphResponse> Result
		{
			get { return _tcs.Task; }
		}
	}

	public static class GraphResponseExtensions
	{
		// http://developers.facebook.com/docs/graph-api/using-graph-api/
		public static Exception GetExceptionFromResponse(this GraphResponse response, params string[] permissions)
		{
			var error = response.Error;
			if (error == null)
			{
				return null;
			}
			return GetExceptionFromError(error, permissions);
		}

		public static Exception GetExceptionFromError(this FacebookRequestError error, params string[] permissions)
		{
            // Error codes are checked before the category, so code 4201 becomes a user
            // cancellation and code 190 an unauthorized call, whatever category is reported.
            var category = error.GetCategory();
			if (error.ErrorCode == 4201)
			{
				return new FacebookUserCancelledException(error.ErrorMessage);
			}
			if (error.ErrorCode == 190)
			{
				return new FacebookUnauthorizedCallException();
			}
			else if (category == FacebookRequestError.Category.LoginRecoverable)
			{
				return new FacebookUnauthorizedCallException();
			}
			else if(category == FacebookRequestError.Category.Transient)
			{
			    // Transient errors are reported as a lost connection.
			    return new FacebookNoInternetException("TODO:");
			}
			else if (category == FacebookRequestError.Category.Other)
			{
				// Other and any remaining category both end up as a generic exception with the
				// server's message.
				return new Facebook.Common.Exceptions.FacebookException(error.ErrorMessage);
			}
			else
			{
				return new Facebook.Common.Exceptions.FacebookException(error.ErrorMessage);
			}
		}

		public static Exception GetExceptionFromException(this Exception exception)
		{
			if (exception == null)
			{
				return null;
			}
			// Cancellation is checked first. A service exception is then mapped through its
			// request error, and anything else is wrapped as a generic exception.
			if (exception is FacebookOperationCanceledException)
			{
				return new FacebookUserCancelledException("Cancelled");
			}
			var serviceException = exception as FacebookServiceException;
			if(serviceException != null)
			{
				var errorException = serviceException.RequestError.GetExceptionFromError();
				if (errorException != null)
				{
					return errorException;
				}
			}
			return new Facebook.Common.Exceptions.FacebookException(exception);
		}
	}
}
