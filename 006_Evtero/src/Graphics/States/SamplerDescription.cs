namespace Evtero.Graphics.States
{
    public struct SamplerDescription
    {
        public static readonly SamplerDescription LinearClamp = new SamplerDescription
        {
            MinFilter = TextureFilter.LinearMipLinear,
            MagFilter = TextureFilter.LinearMipLinear,
            AddressModeU = TextureAddressMode.Clamp,
            AddressModeV = TextureAddressMode.Clamp
        };

        public static readonly SamplerDescription NearestClamp = new SamplerDescription
        {
            MinFilter = TextureFilter.NearestMipNearest,
            MagFilter = TextureFilter.NearestMipNearest,
            AddressModeU = TextureAddressMode.Clamp,
            AddressModeV = TextureAddressMode.Clamp
        };

        public TextureFilter MinFilter;
        public TextureFilter MagFilter;
        public TextureAddressMode AddressModeU;
        public TextureAddressMode AddressModeV;
    }
}
