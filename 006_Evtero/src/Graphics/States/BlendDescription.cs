namespace Evtero.Graphics.States
{
    public struct BlendDescription
    {
        public static readonly BlendDescription Disabled = new BlendDescription
        {
            Enable = false,
            BlendFunction = BlendFunction.Add,
            BlendAlphaFunction = BlendFunction.Add,
            SourceBlendFactor = BlendFactor.One,
            SourceAlphaBlendFactor = BlendFactor.One,
            DestinationBlendFactor = BlendFactor.Zero,
            DestinationAlphaBlendFactor = BlendFactor.Zero,
            ColorWriteMask = ColorWriteMask.All
        };

        /// <summary>
        /// Same as <see cref="Disabled"/>: the source replaces the destination.
        /// </summary>
        public static readonly BlendDescription Opaque = Disabled;

        public static readonly BlendDescription DisabledWriteMaskNone = new BlendDescription
        {
            Enable = false,
            BlendFunction = BlendFunction.Add,
            BlendAlphaFunction = BlendFunction.Add,
            SourceBlendFactor = BlendFactor.One,
            SourceAlphaBlendFactor = BlendFactor.One,
            DestinationBlendFactor = BlendFactor.Zero,
            DestinationAlphaBlendFactor = BlendFactor.Zero,
            ColorWriteMask = ColorWriteMask.None
        };

        /// <summary>
        /// For premultiplied colours: source + destination * (1 - source alpha).
        /// </summary>
        public static readonly BlendDescription AlphaBlend = new BlendDescription
        {
            Enable = true,
            BlendFunction = BlendFunction.Add,
            BlendAlphaFunction = BlendFunction.Add,
            SourceBlendFactor = BlendFactor.One,
            SourceAlphaBlendFactor = BlendFactor.One,
            DestinationBlendFactor = BlendFactor.InverseSourceAlpha,
            DestinationAlphaBlendFactor = BlendFactor.InverseSourceAlpha,
            ColorWriteMask = ColorWriteMask.All
        };

        public static readonly BlendDescription NonPremultAlphaBlend = new BlendDescription
        {
            Enable = true,
            BlendFunction = BlendFunction.Add,
            BlendAlphaFunction = BlendFunction.Add,
            SourceBlendFactor = BlendFactor.SourceAlpha,
            SourceAlphaBlendFactor = BlendFactor.SourceAlpha,
            DestinationBlendFactor = BlendFactor.InverseSourceAlpha,
            DestinationAlphaBlendFactor = BlendFactor.InverseSourceAlpha,
            ColorWriteMask = ColorWriteMask.All
        };

        public static readonly BlendDescription AdditiveBlend = new BlendDescription
        {
            Enable = true,
            BlendFunction = BlendFunction.Add,
            BlendAlphaFunction = BlendFunction.Add,
            SourceBlendFactor = BlendFactor.One,
            SourceAlphaBlendFactor = BlendFactor.One,
            DestinationBlendFactor = BlendFactor.One,
            DestinationAlphaBlendFactor = BlendFactor.One,
            ColorWriteMask = ColorWriteMask.All
        };

        public static readonly BlendDescription NonPremultAdditiveBlend = new BlendDescription
        {
            Enable = true,
            BlendFunction = BlendFunction.Add,
            BlendAlphaFunction = BlendFunction.Add,
            SourceBlendFactor = BlendFactor.SourceAlpha,
            SourceAlphaBlendFactor = BlendFactor.SourceAlpha,
            DestinationBlendFactor = BlendFactor.One,
            DestinationAlphaBlendFactor = BlendFactor.One,
            ColorWriteMask = ColorWriteMask.All
        };

        public bool Enable;
        public BlendFunction BlendFunction;
        public BlendFunction BlendAlphaFunction;
        public BlendFactor SourceBlendFactor;
        public BlendFactor SourceAlphaBlendFactor;
        public BlendFactor DestinationBlendFactor;
        public BlendFactor DestinationAlphaBlendFactor;
        public ColorWriteMask ColorWriteMask;
    }
}
