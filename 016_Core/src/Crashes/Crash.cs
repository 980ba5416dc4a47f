/*
 * Plain data for one stored crash, as GetCrash fills it; fields whose files are absent stay null.
 */
namespace Core.Crashes
{
    public class Crash
    {
        public string PlatformInfo;
        public string StackTrace;
        public string Description;
        public string UserId;
        public string Contact;
    }
}
