/*
 * Adds nothing to ProjectionState; it takes no device and, unlike the other null states, overrides
 * no callbacks.
 */
using Evtero.Graphics.States;

namespace Evtero.Graphics.NullGraphics
{
    public class NullProjectionState : ProjectionState
    {
        #region Constructors

        public NullProjectionState(ProjectionDescription description)
            : base(description)
        {
        }
        #endregion
    }
}
