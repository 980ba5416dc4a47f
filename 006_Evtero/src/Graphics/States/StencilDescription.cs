namespace Evtero.Graphics.States
{
    public struct StencilDescription
    {
        /// <summary>
        /// Stencil test off, full masks, an Always test that keeps the buffer.
        /// </summary>
        public static readonly StencilDescription Disabled = new StencilDescription
        {
            Enable = false,
            ReferenceValue = 0,
            Mask = 0xFFFFFFFF,
            WriteMask = 0xFFFFFFFF,
            Function = CompareFunction.Always,
            Fail = StencilOperation.Keep,
            ZFail = StencilOperation.Keep,
            ZPass = StencilOperation.Keep
        };

        public bool Enable;
        public int ReferenceValue;
        public uint Mask;
        public uint WriteMask;
        public CompareFunction Function;
        public StencilOperation Fail;
        public StencilOperation ZFail;
        public StencilOperation ZPass;
    }
}
