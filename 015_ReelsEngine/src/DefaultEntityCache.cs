using System.Collections.Generic;
using System.Linq;
using Evtero.Entities;

namespace ReelsEngine
{
    /// <summary>
    /// Entities per reel keyed by line; lines above the window are negative. The indexer throws
    /// for a line never set.
    /// </summary>
    public class DefaultEntityCache : IEntityCache
    {
        private readonly SortedDictionary<int, Entity>[] _reels;

        public DefaultEntityCache(int reelCount)
        {
            _reels = new SortedDictionary<int, Entity>[reelCount];
            for (var reel = 0; reel < reelCount; reel++)
            {
                _reels[reel] = new SortedDictionary<int, Entity>();
            }
        }

        public Entity this[int reelIndex, int lineIndex]
        {
            get { return _reels[reelIndex][lineIndex]; }
            set { _reels[reelIndex][lineIndex] = value; }
        }

        /// <summary>
        /// A new array in line order, so reordering it leaves the cache as it is.
        /// </summary>
        public Entity[] this[int reelIndex]
        {
            get { return _reels[reelIndex].Values.ToArray(); }
        }

        public bool TryGetEntity(int reelIndex, int lineIndex, out Entity entity)
        {
            entity = null;
            return reelIndex >= 0 && reelIndex < _reels.Length && _reels[reelIndex].TryGetValue(lineIndex, out entity);
        }

        public bool TryGetEntities(int reelIndex, out Entity[] entities)
        {
            entities = reelIndex >= 0 && reelIndex < _reels.Length ? this[reelIndex] : null;
            return entities != null;
        }
    }
}
