/*
 * Maps a platform FacebookException to the app's own exception types, checking the message for
 * network failures first and the exception subtype second.
 */
using System;
using Facebook.Common.Exceptions;
using Xamarin.Facebook;

namespace Facebook.XA.Callbacks
{
	public static class ExceptionExtensions
	{
	    public static Facebook.Common.Exceptions.FacebookException ToFacebookException(this Xamarin.Facebook.FacebookException ex)
	    {
	        var message = ex.Message ?? string.Empty;
	        // These message checks run for every subtype, so an authorization error whose message
	        // contains "connection" still becomes a no-internet exception.
	        if (string.Equals(message, "Couldn't find the URL.", StringComparison.InvariantCultureIgnoreCase) ||
	            message.IndexOf("ERR_NAME_NOT_RESOLVED", StringComparison.InvariantCultureIgnoreCase) != -1 ||
	            message.IndexOf("connection", StringComparison.InvariantCultureIgnoreCase) != -1)
	        {
	            return new FacebookNoInternetException(ex);
	        }

	        if (ex is FacebookAuthorizationException)
	        {
	            // Unlike the checks above, this match is case-sensitive, so "url" in lower case
	            // does not hit it.
	            if(message.IndexOf("URL", StringComparison.InvariantCulture) != -1)
	            {
	                return new FacebookNoInternetException(ex);
	            }

	            if(message == "User logged in as different Facebook user.")
	            {
	                return new FacebookUserChangedException(message);
	            }
	            
                // Any other authorization message becomes an unauthorized-call error carrying the
                // message.
                return new FacebookUnauthorizedCallException(message);
	        }

	        if (ex is FacebookOperationCanceledException)
	        {
                return new FacebookUserCancelledException(message);
	        }

	        return new Facebook.Common.Exceptions.FacebookException(ex);
	    }
	}
}
