/*
 * Copies the scissor-test and viewport enable flags from a rasterizer description; no GL object is
 * held, so the context hooks do nothing.
 */
namespace Evtero.Internal.OpenGL.States
{
    internal class OpenGlRasterizerState : Graphics.States.RasterizerState
    {
        public readonly bool ScissorEnable;
        public readonly bool ViewPortEnable;
        
        public OpenGlRasterizerState(OpenGlAbstractGraphicsDevice device, Graphics.States.RasterizerDescription description) : base(device, description)
        {
            ScissorEnable = description.ScissorTestEnable;
            ViewPortEnable = description.ViewPortEnable;
        }

        protected override void OnContextLost() { }
        protected override void OnContextReady() { }
    }
}
