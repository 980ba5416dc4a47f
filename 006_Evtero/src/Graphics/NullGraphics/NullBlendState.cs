/*
 * Blend state for the device that draws nothing: it only passes the device and description to
 * BlendState, and both context callbacks throw NotSupportedException.
 */
using Evtero.Graphics.States;

namespace Evtero.Graphics.NullGraphics
{
    public class NullBlendState : BlendState
    {
        #region Constructors

        public NullBlendState(IGraphicsDevice device, BlendDescription description)
            : base(device, description)
        {
        }
        #endregion

        #region Methods

        protected override void OnContextLost()
        {
            throw new System.NotSupportedException();
        }

        protected override void OnContextReady()
        {
            throw new System.NotSupportedException();
        }
        #endregion
    }
}
