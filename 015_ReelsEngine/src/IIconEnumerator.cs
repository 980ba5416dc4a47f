/*
 * Supplies icon indices per reel from an initial reel set and a spun reel set, addressed by an
 * unsigned enumeration index. Separate setters record win tapes and win positions.
 */
using System.Collections.Generic;


namespace ReelsEngine
{
    public interface IIconEnumerator
    {
        void SetInitialReels(List<List<int>> initialReels);
        void SetSpinedReels(List<List<int>> spinedReels);
        int GetNext(int reelIndex, uint entityEnumerationIndex);
        int GetInitial(int reelIndex, uint entityEnumerationIndex);

        void SetWinTapes(int reel, IEnumerable<int> tapes);
        void SetWinIndex(int reel, int line, int winIndex);
        void SetMappedWinIndex(int reel, int line, uint enumerationId);
    }
}
