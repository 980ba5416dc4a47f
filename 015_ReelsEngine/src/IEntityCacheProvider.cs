/*
 * Exposes an entity cache to code that needs lookups by reel and line.
 */
namespace ReelsEngine
{
    public interface IEntityCacheProvider
    {
        IEntityCache EntityCache { get; }
    }
}
