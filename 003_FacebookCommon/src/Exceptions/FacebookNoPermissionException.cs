/*
 * Reports missing permissions; the message joins them with commas, so ("email", "user_likes")
 * gives "email,user_likes", and Permissions keeps the array.
 */
using System;
using System.Collections.Generic;

namespace Facebook.Common.Exceptions
{
    public class FacebookNoPermissionException : FacebookException
    {
        public IEnumerable<string> Permissions { get; private set; }

        public FacebookNoPermissionException(params string[] permissions)
            : base(String.Join(",", permissions))
        {
            Permissions = permissions;
        }
    }
}
