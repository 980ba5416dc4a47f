/*
 * Login cancelled by the user; the facade's relogin reports it as unauthorized.
 */
namespace Facebook.Common.Exceptions
{
    public class FacebookUserCancelledException : FacebookException
    {
        public FacebookUserCancelledException(string message) : base(message)
        {
        }
    }
}
