/*
 * Returns a position and an index for an icon at a given reel and line, computed from the visible
 * reel grid. WildSize is read-only.
 */
using System.Collections.Generic;

namespace ReelsEngine
{
    public interface IWildEnumerator
    {
        int WildSize { get; }
        int GetIconPosition(int icon, int reel, int line, List<List<int>> viewReels);
        int GetIconIndex(int icon, int reel, int line, List<List<int>> viewReels);
    }
}
