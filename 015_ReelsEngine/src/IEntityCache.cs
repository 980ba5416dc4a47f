/*
 * Indexes Evtero entities by reel and line, with per-reel arrays and Try lookups that report
 * success as a bool and return the entity through an out parameter.
 */
using Evtero.Entities;

namespace ReelsEngine
{
    public interface IEntityCache
    {
        Entity this[int reelIndex, int lineIndex] { get; set; }
        Entity[] this[int reelIndex] { get; }
        bool TryGetEntity(int reelIndex, int lineIndex, out Entity entity);
        bool TryGetEntities(int reelIndex, out Entity[] entities);
    }
}
