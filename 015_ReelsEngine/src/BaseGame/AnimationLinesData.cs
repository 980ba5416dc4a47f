using System.Collections.Generic;
using ReelsEngine.Lines;

namespace ReelsEngine.BaseGame
{
    /// <summary>
    /// The steps of a win display: the first item sums up all lines, each later item is one line.
    /// </summary>
    public class AnimationLinesData : List<AnimationLinesDataItem>
    {
    }

    public class AnimationLinesDataItem
    {
        public readonly List<IconIndex> IconsBatch = new List<IconIndex>();
        public readonly List<ColoringLine> LinesBatch = new List<ColoringLine>();

        /// <summary>
        /// Reels that hold a wild.
        /// </summary>
        public readonly List<int> Wilds = new List<int>();
    }
}
