using System.Collections.Generic;
using SF.Common.DebugInfo;

namespace BRITEVEX.Arena.Dev
{
    /// <summary>
    /// The debug overlay of release builds: it keeps no lines and shows nothing.
    /// </summary>
    public class DebugDisplayStub : IDebugDisplay
    {
        private static readonly List<LineWithColor> Empty = new List<LineWithColor>(0);

        public bool ShowRunningLog { get; set; }

        public int MaxLines => 0;

        public IReadOnlyList<LineWithColor> GetDebugLines()
        {
            return Empty;
        }

        public void AddLine(DebugLine debugLine)
        {
        }

        public void RemoveLine(DebugLine debugLine)
        {
        }
    }
}
