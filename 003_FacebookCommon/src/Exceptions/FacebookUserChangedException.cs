/*
 * Different account after re-authentication; as an unauthorized-call subtype, catch blocks for
 * that base catch it too.
 */
namespace Facebook.Common.Exceptions
{
    public class FacebookUserChangedException : FacebookUnauthorizedCallException
    {
        public FacebookUserChangedException()
        {
        }

        public FacebookUserChangedException(string message) : base(message)
        {
        }
    }
}
