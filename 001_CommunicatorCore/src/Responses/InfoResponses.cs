/*
 * Replies that add a found scene node, or user info, to the basic acknowledgement.
 */
namespace Communicator.Core.Responses
{
    public class FindElementResponse : AckResponse
    {
        public SceneNode Node { get; set; }
    }

    public class UserInfoResponse : AckResponse
    {
        public UserInfo UserInfo { get; set; }
    }
}
