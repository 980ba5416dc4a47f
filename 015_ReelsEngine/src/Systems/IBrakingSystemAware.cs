/*
 * Lets a BrakingSystem instance be assigned to an implementer through a settable property.
 */
namespace ReelsEngine.Systems
{
    public interface IBrakingSystemAware
    {
        BrakingSystem BrakingSystem { get; set; }
    }
}
