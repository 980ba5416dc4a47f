/*
 * Lets an AcceleratingSystem instance be assigned to an implementer through a settable property.
 */
using Evtero.Entities;
using Evtero;

namespace ReelsEngine.Systems
{
    public interface IAcceleratingSystemAware
    {
        AcceleratingSystem AcceleratingSystem { get; set; }
    }
}
