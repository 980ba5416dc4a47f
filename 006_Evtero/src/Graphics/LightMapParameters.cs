/*
 * Struct handed by ref to ILightMapProgram.SetParameters: center, spot size, two colors and three
 * floats.
 */
namespace Evtero.Graphics
{
    public struct LightMapParameters
    {
        public Vector2D Center;
        public Vector2D SpotSize;
        public ColorF DiffuseColor;
        public ColorF AmbientColor;
        public float InvLength;
        public float InvWidth;
        public float BlurMultiplier;
    }
}
