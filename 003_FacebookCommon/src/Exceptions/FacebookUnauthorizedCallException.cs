/*
 * Unauthorized-call failure; FacebookFacade catches it from wrapped calls to attempt one relogin.
 */
namespace Facebook.Common.Exceptions
{
    public class FacebookUnauthorizedCallException : FacebookException
    {
        public FacebookUnauthorizedCallException()
        {
        }

        public FacebookUnauthorizedCallException(string message) : base(message)
        {
        }
    }
}
