using System.Collections.Generic;

namespace ReelsEngine
{
    /// <summary>
    /// Wilds of a fixed height: a wild is drawn with its own icon from the cell where it is found.
    /// </summary>
    public class BaseWildEnumerator : IWildEnumerator
    {
        public BaseWildEnumerator(int wildSize)
        {
            WildSize = wildSize;
        }

        public int WildSize { get; }

        public int GetIconPosition(int icon, int reel, int line, List<List<int>> viewReels)
        {
            return line;
        }

        public int GetIconIndex(int icon, int reel, int line, List<List<int>> viewReels)
        {
            return icon;
        }
    }
}
