/*
 * One permission entry; ToUser keeps it only when status equals Granted.
 */
namespace Facebook.Common.DTO
{
    public class PermissionDto
    {
        public const string Granted = "granted";

        public string permission { get; set; }
        public string status { get; set; }
    }
}
