namespace Evtero.Graphics.States
{
    /// <summary>
    /// Makes rasterizer contexts over the shared states of a <see cref="RasterizerStatesManager"/>.
    /// </summary>
    public class RasterizerContextBuilder
    {
        private readonly RasterizerStatesManager _statesManager;

        public readonly RasterizerContext Disabled;

        public RasterizerContextBuilder(RasterizerStatesManager statesManager)
        {
            _statesManager = statesManager;
            Disabled = new RasterizerContext(statesManager.ScissorDisableViewPortDisable, Rectangle.Empty, ViewPort.Empty);
        }

        public RasterizerContext Build(RasterizerContextDescription description)
        {
            var state = _statesManager.GetResource(new RasterizerDescription
            {
                ScissorTestEnable = description.ScissorTestEnable,
                ViewPortEnable = description.ViewPortEnable
            });
            return new RasterizerContext(state, description.Scissor, description.ViewPort);
        }
    }
}
