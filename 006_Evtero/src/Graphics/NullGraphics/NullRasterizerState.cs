/*
 * Rasterizer state for the device that draws nothing: it only passes the device and description to
 * RasterizerState, and both context callbacks throw NotSupportedException, so context loss or
 * restore fails on it.
 */
using Evtero.Graphics.States;

namespace Evtero.Graphics.NullGraphics
{
    public class NullRasterizerState : RasterizerState
    {
        #region Constructors

        public NullRasterizerState(IGraphicsDevice device, RasterizerDescription description)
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
