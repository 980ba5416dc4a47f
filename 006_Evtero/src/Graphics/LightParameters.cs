/*
 * Struct handed by ref to ILightProgram.SetParameters: position, three colors and two spot floats,
 * with no strength fields.
 */
namespace Evtero.Graphics
{
    public struct LightParameters
    {
        public Vector3D Position;

        public ColorF AmbientColor;

        public ColorF DiffuseColor;
        public float DiffuseSpot;

        public ColorF SpecularColor;
        public float SpecularSpot;
    }
}
