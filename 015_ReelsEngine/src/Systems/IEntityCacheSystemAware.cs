/*
 * Lets an EntityCacheMappingSystem instance be assigned to an implementer through a settable
 * property.
 */
namespace ReelsEngine.Systems
{
    public interface IEntityCacheSystemAware
    {
        EntityCacheMappingSystem EntityCacheMappingSystem { get; set; }
    }
}
