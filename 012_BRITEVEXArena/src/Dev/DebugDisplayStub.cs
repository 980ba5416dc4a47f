using SF.Common.DebugInfo;

namespace BRITEVEX.Arena.Dev
{
    /// <summary>
    /// The debug overlay of release builds: it keeps no lines and shows nothing.
    /// </summary>
    public class DebugDisplayStub : IDebugDisplay
    {
        public bool ShowRunningLog { get; set; }
    }
}
