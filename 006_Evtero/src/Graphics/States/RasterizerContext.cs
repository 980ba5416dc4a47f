namespace Evtero.Graphics.States
{
    /// <summary>
    /// A rasterizer state with the scissor and viewport it applies.
    /// </summary>
    public class RasterizerContext
    {
        public readonly RasterizerState State;
        public readonly Rectangle Scissor;
        public readonly ViewPort ViewPort;

        public RasterizerContext(RasterizerState state, Rectangle scissor, ViewPort viewPort)
        {
            State = state;
            Scissor = scissor;
            ViewPort = viewPort;
        }
    }
}
