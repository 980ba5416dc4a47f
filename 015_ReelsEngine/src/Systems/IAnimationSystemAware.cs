/*
 * Lets an AnimationSystem instance be assigned to an implementer through a settable property.
 */
using Evtero.Entities;
using Evtero;

namespace ReelsEngine.Systems
{
    public interface IAnimationSystemAware
    {
        AnimationSystem AnimationSystem { get; set; }
    }
}
