namespace Evtero.Resource.Scene.V3
{
    /// <summary>
    /// Effect interface codes of an effect record; they index a table of 13.
    /// </summary>
    public static class EffectType
    {
        public const int Brightness = 0;
        public const int VertexColor = 1;
        public const int Contrast = 2;
        public const int Hue = 3;
        public const int Mask = 4;
        public const int Saturation = 5;
        public const int YuvConversion = 6;
        public const int ColorOffset = 7;
        public const int MultiTexture = 8;
        public const int Blur = 9;
        public const int Light = 10;
        public const int MultiMask = 11;
    }
}
