/*
 * User profile model, mostly filled by DataExtensions.ToUser; fields ToUser does not set, such as
 * AccessToken, City and AfterCursor, stay null after it runs.
 */
namespace Facebook.Common.Model
{
    public enum Gender
    {
        Male,
        Female,
        Other
    }

    public class FacebookUser
    {

        public Gender Gender;
        public string Id;
        public string AccessToken;
        public string Name;
        public string FirstName;
        public string LastName;
        public string UserPicUrl;
        public string Email;
        public string City;
        public string Country;
        public int FriendsCount;
        public int FriendsInAppCount;
        /// <summary>
        /// Cursor to the start of the cursored range. (not advised)
        /// </summary>
        public string AfterCursor;
        public string NextUrl;
        public string[] LikedPages;
        public string[] Permissions;

        public override string ToString()
        {
            // string.Join throws ArgumentNullException when Permissions is null; ToUser always
            // assigns an array, possibly an empty one.
            return string.Format("FacebookUser Username: {0}, Id: {1}, Permissions: {2}", Name, Id, string.Join(",", Permissions));
        }
    }
}
