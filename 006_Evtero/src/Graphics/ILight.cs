/*
 * Light settings: normal and specular-AO textures, a Reflect switch, and a 3D position. Ambient,
 * diffuse and specular groups each have a color and strength, and the last two also have a spot
 * value.
 */
namespace Evtero.Graphics
{
    public interface ILight
    {
        Texture2D Normal { get; set; }
        Texture2D SpecularAo { get; set; }
        bool Reflect { get; set; }

        Vector3D Position { get; set; }

        // Ambient
        Color AmbientColor { get; set; }
        float AmbientStrength { get; set; }

        // Diffuse
        Color DiffuseColor { get; set; }
        float DiffuseStrength { get; set; }
        float DiffuseSpot { get; set; }

        // Specular
        Color SpecularColor { get; set; }
        float SpecularStrength { get; set; }
        float SpecularSpot { get; set; }
    }
}
