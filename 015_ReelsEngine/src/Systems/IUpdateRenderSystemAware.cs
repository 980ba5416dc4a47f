/*
 * Lets an UpdateRenderSystem instance be assigned to an implementer through a settable property.
 */
namespace ReelsEngine.Systems
{
    public interface IUpdateRenderSystemAware
    {
        UpdateRenderSystem UpdateRenderSystem { get; set; }
    }
}
