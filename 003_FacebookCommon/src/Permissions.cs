/*
 * Permission name constants plus helpers that split a permission list into read and write sets,
 * where publish_actions is the only write permission.
 */
using System.Linq;

namespace Facebook.Common
{
    public static class Permissions
    {
        public static readonly string[] Technical = {"installed", "basic_info"};
        public const string Friends = "user_friends";
        public const string PublicProfile = "public_profile";
        public const string Email = "email";

        public const string Publish = "publish_actions";
        public const string Likes = "user_likes";

        /// <summary>
        /// For example, {"email","publish_actions"} gives read {"email"} and write
        /// {"publish_actions"}.
        /// </summary>
        public static string[] GetRead(string[] permissions)
        {
            return permissions.Where(p => p != Publish).ToArray();
        }

        public static string[] GetWrite(string[] permissions)
        {
            return permissions.Where(p => p == Publish).ToArray();
        }
    }
}
