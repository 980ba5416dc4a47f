namespace Evtero.Graphics.States
{
    public struct RasterizerDescription
    {
        public static readonly RasterizerDescription ScissorDisableViewPortDisable = new RasterizerDescription { ScissorTestEnable = false, ViewPortEnable = false };
        public static readonly RasterizerDescription ScissorDisableViewPortEnable = new RasterizerDescription { ScissorTestEnable = false, ViewPortEnable = true };
        public static readonly RasterizerDescription ScissorEnableViewPortEnable = new RasterizerDescription { ScissorTestEnable = true, ViewPortEnable = true };
        public static readonly RasterizerDescription ScissorEnableViewPortDisable = new RasterizerDescription { ScissorTestEnable = true, ViewPortEnable = false };

        public bool ScissorTestEnable;
        public bool ViewPortEnable;
    }
}
