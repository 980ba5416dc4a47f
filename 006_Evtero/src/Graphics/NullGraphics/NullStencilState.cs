/*
 * A stencil state for the null graphics backend. It holds its description and does nothing when
 * the context is lost or ready.
 */
using Evtero.Graphics.States;

namespace Evtero.Graphics.NullGraphics
{
    public class NullStencilState : StencilState
    {
        public NullStencilState(IGraphicsDevice device, StencilDescription description)
            : base(device, description)
        {
        }

        protected override void OnContextLost()
        {
        }

        protected override void OnContextReady()
        {
        }
    }
}
