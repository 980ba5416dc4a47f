namespace Evtero.Graphics.States
{
    /// <summary>
    /// Rasterizer flags together with the scissor and viewport rectangles they enable.
    /// </summary>
    public struct RasterizerContextDescription
    {
        public bool ScissorTestEnable;
        public bool ViewPortEnable;
        public Rectangle Scissor;
        public ViewPort ViewPort;
    }
}
